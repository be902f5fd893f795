/// <summary>
/// One entry of the daily task list.
/// </summary>
public class TaskData
{
}
