using UnityEngine;

/// <summary>
/// 층 활성화시 실행
/// </summary>
public class TowerEnable : MonoBehaviour 
{
	/// <summary>
	/// 층 정보 갱신
	/// </summary>
	public bool isFloor;
	
	/// <summary>
	/// 전장 정보 갱신
	/// </summary>
	public bool isField;

	/// <summary>
	/// 활성화 시
	/// </summary>
	void OnEnable()
	{
		// Both flags may be set. On enable the floor starts before the field, and on disable the
		// floor quits first. GameControl.Instance must exist.
		if(isFloor){
			GameControl.Instance.StartupSelectedFloor();
		}
		if(isField){
			GameControl.Instance.StartupSelectedField();
		}
	}

	/// <summary>
	/// 비활성화 시
	/// </summary>
	void OnDisable()
	{
		if(isFloor){
			GameControl.Instance.QuitSelectedFloor();
		}
		if(isField){
			GameControl.Instance.QuitSelectedField();
		}
	}
}
