/// <summary>
/// Cooperative cancel token that coroutine tasks poll after each step. It is cancelled by Cancel,
/// by its condition returning true, or by its parent being cancelled; once cancelled it stays so.
/// </summary>
public class CancellableSignal
{
	public delegate bool BooleanFunction();

	readonly BooleanFunction cancelWhen;
	readonly CancellableSignal parent;
	readonly int checkInterval;
	int checks;
	bool canceled;

	public CancellableSignal() : this(null, null, 1)
	{
	}

	public CancellableSignal(BooleanFunction cancelWhen) : this(cancelWhen, null, 1)
	{
	}

	/// <param name="parent">Cancels this signal too when it is cancelled (may be null).</param>
	/// <param name="checkInterval">The condition is evaluated on every checkInterval-th check.</param>
	public CancellableSignal(BooleanFunction cancelWhen, CancellableSignal parent, int checkInterval)
	{
		this.cancelWhen = cancelWhen;
		this.parent = parent;
		this.checkInterval = checkInterval < 1 ? 1 : checkInterval;
	}

	/// <summary>A null signal never counts as cancelled.</summary>
	public static bool IsCanceled(CancellableSignal s)
	{
		if (s == null) {
			return false;
		}
		if (!s.canceled) {
			if (IsCanceled(s.parent)) {
				s.canceled = true;
			} else if (s.cancelWhen != null && s.checks++ % s.checkInterval == 0 && s.cancelWhen()) {
				s.canceled = true;
			}
		}
		return s.canceled;
	}

	public static void Cancel(CancellableSignal s)
	{
		if (s != null) {
			s.canceled = true;
		}
	}
}
