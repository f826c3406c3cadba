/*
 * Finds every Course in the scene at Start, hides them all, and keeps at most one active as
 * CurrentCourse. LoadCourse deactivates the previous course before activating the requested one.
 * UnloadCourse hides it again, and OnResetScene forwards a scene reset to the active course's
 * ResetScene. A single live instance is kept; later copies destroy themselves in Awake.
 */
using UnityEngine;

public class CourseManager : MonoBehaviour
{
	/// <summary>
	/// Static and null until LoadCourses runs in Start, so GetCourse returns null before then.
	/// </summary>
	public static Course[] Courses;
	public static Course CurrentCourse;
	
	public static CourseManager instance;
	
	public void Awake ()
	{

		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		
		// Registers this object with GameEvents so that scene events can reach it.
		GameEvents.AddListener(gameObject);
	}
	
	public void Start ()
	{
		LoadCourses();
	}
	
	public void LoadCourses ()
	{
		// Deactivating each course leaves nothing visible until LoadCourse turns one back on.
		Courses = (Course[])FindSceneObjectsOfType(typeof(Course));
		
		foreach (var curCourse in Courses)
		{
			curCourse.gameObject.SetActiveRecursively(false);
		}
	}
	
	public bool LoadCourse (string id)
	{
		
		if (CurrentCourse != null)
		{
			UnloadCourse();
		}
		
		// On a failed lookup, CurrentCourse becomes null, so the previous course stays unloaded
		// and nothing is active.
		CurrentCourse = GetCourse(id);
		
		if (CurrentCourse == null)
		{
			Debug.Log("Couldn't find Course with id: " + id);
			return false;
		}
		
		
		CurrentCourse.gameObject.SetActiveRecursively(true);
		
		return true;
	}
	
	public void UnloadCourse ()
	{
		
		if (CurrentCourse != null)
		{
			
			CurrentCourse.gameObject.SetActiveRecursively(false);
			
		}
		
		CurrentCourse = null;
		
	}
	
	
	public void OnResetScene ()
	{
		
		if (CurrentCourse != null)
		{
			CurrentCourse.ResetScene();
		}
		
		
	}
	
	/// <summary>
	/// Matches against the GameObject name, not Course.ID. The first match wins, and an unknown id
	/// returns null.
	/// </summary>
	public Course GetCourse (string id)
	{
		
		if (Courses == null)
		{
			return null;
		}
		
		
		foreach (Course cs in Courses)
		{
			
			if (cs.name == id)
			{
				return cs;
			}
			
		}
		
		return null;
	}
	
	
}
