public enum DCCostType {
    gold,
    dia,
    free,
    notAvailable
}
