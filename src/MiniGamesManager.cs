/*
 * Singleton that places the trunk minigame prefab as a child at the centre and half scale, then
 * starts it in non-standalone mode. It keeps that instance as currentMiniGame until HideMiniGame
 * destroys it.
 */
using UnityEngine;

public class MiniGamesManager : MonoBehaviour {
	private static MiniGamesManager _instance;

	public enum MiniGameName
	{
		MGTrunk,
	}

	public GameObject MGTrunkPrefab;

	public static MiniGamesManager Instance
	{
		get {
			return _instance;
		}
		private set {
			if(_instance != null) {
				Debug.LogError("[MiniGamesManager] Singleton already set");
			}

			_instance = value;
		}
	}

    public MiniGame currentMiniGame { get; private set; }

    void Awake () {
		Instance = this;
    }

	public void ShowMiniGame(MiniGameName mg){
		switch(mg){
		case MiniGameName.MGTrunk:
			{
				InitMGTrunk ();
				break;
			}
		}
	}

	void InitMGTrunk(){
		GameObject go = Instantiate (MGTrunkPrefab);
		go.transform.SetParent (transform);
		RectTransform rect = go.GetComponent<RectTransform> ();
		rect.anchoredPosition = Vector2.zero;
		rect.localScale = Vector3.one * 0.5f;
        currentMiniGame = go.GetComponent<MiniGame>();
		currentMiniGame.isStandalone = false;
		// The int overload of Random.Range leaves out its maximum, so the first argument is 0 to
		// 5.
		currentMiniGame.Init(UnityEngine.Random.Range(0,6), 0);
	}

	public void HideMiniGame(){
		// Calling this when nothing is shown does nothing.
		if (currentMiniGame == null)
			return;
		
		Destroy (currentMiniGame.gameObject);
		currentMiniGame = null;
	}
}
