/// <summary>
/// Three values where Failed is 0, so an unset TaskState reads as Failed.
/// </summary>
public enum TaskState
{
    Failed,
    Pending,
    Completed
}
