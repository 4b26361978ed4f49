/// <summary>
/// Counts started tasks: AddTask for each one, OnTaskComplete as each one's callback. Complete once
/// every added task has reported back.
/// </summary>
public class RoutineWaiter
{
	private int m_TaskCount;

	public void AddTask()
	{
		m_TaskCount++;
	}

	public void OnTaskComplete()
	{
		m_TaskCount--;
	}

	public bool IsCompleted()
	{
		return m_TaskCount <= 0;
	}
}
