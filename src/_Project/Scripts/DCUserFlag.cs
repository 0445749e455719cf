// values stored in UserData flags; an unset flag reads 0 or less
public enum DCUserFlag {
    ItemGetReady = 1,
    ItemGetEnd,
    TipEnd,
    WorldIntroEnd
}
