using UnityEngine;

/// <summary>
/// TowerControl
/// </summary>
public class TowerControl : MonoBehaviour
{
	/// <summary>
	/// Instance
	/// </summary>
	public static TowerControl Instance;

    /// <summary>
    /// PlayMakerFSM
    /// </summary>
    public PlayMakerFSM fsm;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // Registration only happens in a scene with a "StartScene"-tagged object and a live
        // DataClass.Instance; otherwise Instance keeps its previous value, possibly null.
        if (GameObject.FindGameObjectWithTag("StartScene") == null || DataClass.Instance == null) {
            // Startup Scene
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// 활성화 시
    /// </summary>
    private void OnEnable()
    {
    }
}
