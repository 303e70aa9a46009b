using System.Collections;
using UnityEngine;

/// <summary>
/// Invoke and coroutine calls that take the method itself instead of its name. They go by the
/// method's name, so a cancel or stop with a new delegate of the same method matches.
/// </summary>
public static class MonoBehExtensions
{
	public delegate void Task();

	public delegate IEnumerator CoroutineTask();

	public static void Invoke(this MonoBehaviour mb, Task task, float time)
	{
		mb.Invoke(task.Method.Name, time);
	}

	public static void Reinvoke(this MonoBehaviour mb, Task task, float time)
	{
		mb.CancelInvoke(task.Method.Name);
		mb.Invoke(task.Method.Name, time);
	}

	public static void InvokeRepeating(this MonoBehaviour mb, Task task, float time, float repeatRate)
	{
		mb.InvokeRepeating(task.Method.Name, time, repeatRate);
	}

	public static void ReinvokeRepeating(this MonoBehaviour mb, Task task, float time, float repeatRate)
	{
		mb.CancelInvoke(task.Method.Name);
		mb.InvokeRepeating(task.Method.Name, time, repeatRate);
	}

	public static void CancelInvoke(this MonoBehaviour mb, Task task)
	{
		mb.CancelInvoke(task.Method.Name);
	}

	public static void StartCoroutine(this MonoBehaviour mb, CoroutineTask task)
	{
		mb.StartCoroutine(task.Method.Name);
	}

	public static void StopCoroutine(this MonoBehaviour mb, CoroutineTask task)
	{
		mb.StopCoroutine(task.Method.Name);
	}

	public static void RestartCoroutine(this MonoBehaviour mb, CoroutineTask task)
	{
		mb.StopCoroutine(task.Method.Name);
		mb.StartCoroutine(task.Method.Name);
	}
}
