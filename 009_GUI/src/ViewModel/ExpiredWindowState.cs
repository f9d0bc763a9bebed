/*
 * Four expiry window states: an evaluation or paid licence, each either ending or already expired.
 */
namespace GUI.ViewModel;

public enum ExpiredWindowState
{
    EvaluationEnding,
    EvaluationExpired,
    PaidEnding,
    PaidExpired
}
