/*
 * Tracks which ball prefabs are locked, unlocked, equipped or newly unlocked in one stored status
 * array, and shows progress toward each unlock. Enabling the shop loads the array and sets the
 * first entry to equipped if it is still 0. It then checks each locked item against game stats and
 * marks the item new once its threshold is met. Pressing an unlocked item equips it by swapping
 * the Player-tagged object for that item's prefab, keeping one equipped entry; pressing a locked
 * item shows a popup with the requirement and progress. Every status change is saved at once.
 */
using UnityEngine;

using TMPro;

public class BallShop : MonoBehaviour {
	public static BallShop ballShopInstance;

	//Ballz, Eye, Smile, Colorful, Cutie, Bombz, Gachaman, SUPERBALL
	public GameObject[] ballPrefabs;
	/// <summary>
	/// Indexed by item number like itemStatus; its length bounds the setup and equip loops, while
	/// percentageArray holds the bars whose x scale shows progress.
	/// </summary>
	public Transform[] percentageContainers;
	public Transform[] percentageArray;

	//0-Locked, 1-Unlocked, 2-Equipped, 3-New
	int[] itemStatus;

	public string[] requirementStrings;
	public TextMeshPro requirementPopupLabel;
	public TextMeshPro requirementPopupLabel2;
	public Transform requirementPopup;
	public Transform requirementBar;

	public Transform equipBG;
	public GameObject[] unlockableArray;
	public GameObject[] questionMarkArray;

	private void Awake() {
		ballShopInstance = this;
	}

	private void OnEnable() {
		LoadUp();
	}

	void LoadUp() {
		// itemStatus is only assigned here, so NewItemAvailable and ShopItemPressed need OnEnable
		// or StartUpEquip to have run first.
		itemStatus = CryptoPlayerPrefsX.GetIntArray("ItemStatus", 0, 100);

		if(itemStatus[0] == 0) {
			//the first item must be equipped
			itemStatus[0] = 2;
			CryptoPlayerPrefsX.SetIntArray("ItemStatus", itemStatus);
		}

		SetupPercentages();
	}

	/// <summary>
	/// An item unlocked by CheckItemPercentage during this pass keeps its question mark until the
	/// next LoadUp, since only the nonzero branch swaps those objects.
	/// </summary>
	void SetupPercentages() {
		for(int i = 0; i < percentageContainers.Length; i++) {
			// Any nonzero status counts as unlocked, including new (3).
			if(itemStatus[i] != 0) {
				//Already Unlocked
				percentageContainers[i].gameObject.SetActive(false);
				unlockableArray[i].SetActive(true);
				questionMarkArray[i].SetActive(false);
			} else {
				//Not Unlocked
				CheckItemPercentage(i);
			}
		}
	}

	/// <summary>
	/// Compares one game stat to the item's threshold. When it is met, the method hides the
	/// progress container, marks the item new and returns empty. Otherwise it scales the bar's x to
	/// stat/threshold and returns "stat/threshold". E.g. item 1 with bestScore 25 gives x 0.5 and
	/// "25/50". Item 0 and numbers outside 1–8 change nothing and return empty.
	/// </summary>
	string CheckItemPercentage(int itemNo) {
		switch (itemNo) {
			case 1:
				//EYE - Score 50
				if(GameController.gameCInstance.bestScore >= 50) {
					percentageContainers[itemNo].gameObject.SetActive(false);
					SetItemUnlocked(1);
					return string.Empty;
				} else {
					percentageArray[itemNo].localScale = new Vector3(GameController.gameCInstance.bestScore / 50f, percentageArray[itemNo].localScale.y, percentageArray[itemNo].localScale.z);
					return GameController.gameCInstance.bestScore.ToString() + "/50";
				}
			case 2:
				//SMILE - Rounds 50
				if(GameController.gameCInstance.roundsPlayed >= 50) {
					percentageContainers[itemNo].gameObject.SetActive(false);
					SetItemUnlocked(2);
					return string.Empty;
				} else {
					percentageArray[itemNo].localScale = new Vector3(GameController.gameCInstance.roundsPlayed / 50f, percentageArray[itemNo].localScale.y, percentageArray[itemNo].localScale.z);
					return GameController.gameCInstance.roundsPlayed.ToString() + "/50";
				}
			case 3:
				//COLORFUL - Level 3
				if(GameController.gameCInstance.GetMaxLevelReached() >= 3) {
					percentageContainers[itemNo].gameObject.SetActive(false);
					SetItemUnlocked(3);
					return string.Empty;
				} else {
					percentageArray[itemNo].localScale = new Vector3(GameController.gameCInstance.GetMaxLevelReached() / 3f, percentageArray[itemNo].localScale.y, percentageArray[itemNo].localScale.z);
					return GameController.gameCInstance.GetMaxLevelReached().ToString() + "/3";
				}
			case 4:
				//Cutie - Score 1000
				if(GameController.gameCInstance.bestScore >= 1000) {
					percentageContainers[itemNo].gameObject.SetActive(false);
					SetItemUnlocked(4);
					return string.Empty;
				} else {
					percentageArray[itemNo].localScale = new Vector3(GameController.gameCInstance.bestScore / 1000f, percentageArray[itemNo].localScale.y, percentageArray[itemNo].localScale.z);
					return GameController.gameCInstance.bestScore.ToString() + "/1000";
				}
			case 5:
				//Bombz - Rounds 200
				if(GameController.gameCInstance.roundsPlayed >= 200) {
					percentageContainers[itemNo].gameObject.SetActive(false);
					SetItemUnlocked(5);
					return string.Empty;
				} else {
					percentageArray[itemNo].localScale = new Vector3(GameController.gameCInstance.roundsPlayed / 200f, percentageArray[itemNo].localScale.y, percentageArray[itemNo].localScale.z);
					return GameController.gameCInstance.roundsPlayed.ToString() + "/200";
				}
			case 6:
				//Gachaman - Level 20
				if(GameController.gameCInstance.GetMaxLevelReached() >= 20) {
					percentageContainers[itemNo].gameObject.SetActive(false);
					SetItemUnlocked(6);
					return string.Empty;
				} else {
					percentageArray[itemNo].localScale = new Vector3(GameController.gameCInstance.GetMaxLevelReached() / 20f, percentageArray[itemNo].localScale.y, percentageArray[itemNo].localScale.z);
					return GameController.gameCInstance.GetMaxLevelReached().ToString() + "/20";
				}
			case 7:
				//Superball - Score 7500
				if(GameController.gameCInstance.bestScore >= 7500) {
					percentageContainers[itemNo].gameObject.SetActive(false);
					SetItemUnlocked(7);
					return string.Empty;
				} else {
					percentageArray[itemNo].localScale = new Vector3(GameController.gameCInstance.bestScore / 7500f, percentageArray[itemNo].localScale.y, percentageArray[itemNo].localScale.z);
					return GameController.gameCInstance.bestScore.ToString() + "/7500";
				}
			case 8:
				//Level 50
				if(GameController.gameCInstance.GetMaxLevelReached() >= 50) {
					percentageContainers[itemNo].gameObject.SetActive(false);
					SetItemUnlocked(8);
					return string.Empty;
				} else {
					percentageArray[itemNo].localScale = new Vector3(GameController.gameCInstance.GetMaxLevelReached() / 50f, percentageArray[itemNo].localScale.y, percentageArray[itemNo].localScale.z);
					return GameController.gameCInstance.GetMaxLevelReached().ToString() + "/50";
				}
		}
		return string.Empty;
	}

	/// <summary>
	/// Uses 3 (new) rather than 1, so NewItemAvailable reports the item until it is equipped.
	/// </summary>
	void SetItemUnlocked(int itemNo) {
		itemStatus[itemNo] = 3;
		CryptoPlayerPrefsX.SetIntArray("ItemStatus", itemStatus);
	}

	/// <summary>
	/// Statuses 1, 2 and 3 all equip; only 0 opens the requirement popup.
	/// </summary>
	public void ShopItemPressed(int itemNo) {
		//Check ItemStatus
		if(itemStatus[itemNo] != 0) {
			//Unlocked
			EquipItem(itemNo);
		} else {
			ShowRequirementPopup(itemNo);
		}
	}

	/// <summary>
	/// Starts at zero scale and grows to (3, 2, 1) over half a second. CheckItemPercentage runs
	/// again here, so an item whose threshold was met since setup is unlocked now and shows an
	/// empty progress label.
	/// </summary>
	void ShowRequirementPopup(int itemNo) {
		requirementPopup.gameObject.SetActive(true);
		requirementPopup.localScale = Vector3.zero;

		requirementPopupLabel.text = requirementStrings[itemNo];

		LeanTween.scale(requirementPopup.gameObject, new Vector3(3f, 2f, 1f), 0.5f).setEase (LeanTweenType.easeOutExpo);

		requirementBar.localScale = percentageArray[itemNo].localScale;
		requirementPopupLabel2.text = CheckItemPercentage(itemNo);
	}

	public void HideRequirementPopup() {
		requirementPopup.gameObject.SetActive(false);
	}

	/// <summary>
	/// The highlight is moved to the item's container, pushed 1.2 along z.
	/// </summary>
	void EquipItem(int itemNo) {
		//Set Equip BG
		equipBG.position = percentageContainers[itemNo].position + new Vector3(0f, 0f, 1.2f);

		// The new ball takes the old Player's position; Destroy takes effect at the end of the
		// frame, so the old object can still be found during this frame.
		Vector3 playerPos = GameObject.FindGameObjectWithTag ("Player").transform.position;
		Destroy (GameObject.FindGameObjectWithTag ("Player"));

		Instantiate (ballPrefabs [itemNo], playerPos, Quaternion.identity);

		//Change Statuses
		for (int i = 0; i < percentageContainers.Length; i++) {
			// Demoting every 2 to 1 before setting the chosen item leaves a single equipped entry
			// among the containers.
			if(itemStatus[i] == 2) {
				//Already Equipped
				itemStatus[i] = 1;
			}
		}

		itemStatus[itemNo] = 2;
		CryptoPlayerPrefsX.SetIntArray("ItemStatus", itemStatus);
	}

	/// <summary>
	/// Because EquipItem demotes other 2s, only the first equipped index found is applied, even if
	/// the stored array had several. The shop is deactivated afterwards, so its next OnEnable
	/// reloads the array.
	/// </summary>
	public void StartUpEquip() {
		LoadUp();

		for (int i = 0; i < percentageContainers.Length; i++) {
			if (itemStatus [i] == 2) {
				EquipItem(i);
			}
		}

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Scans the whole status array, not just the container range, for a 3.
	/// </summary>
	public bool NewItemAvailable() {
		for(int i = 0; i < itemStatus.Length; i++) {
			if (itemStatus [i] == 3) {
				return true;
			}
		}

		return false;
	}
}
