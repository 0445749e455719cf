// Standby: the timer is stopped and waits for its reward to be paid (the same stop as Idle).
public enum TimerState
{
	Idle,
	Standby = Idle,
	Updated,
	TimeComplete,
	Complete
}
