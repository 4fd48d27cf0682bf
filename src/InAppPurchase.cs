/*
 * Drives the horse shop screen. Arrow buttons cycle each part through the HorseIAP catalogue while
 * restyling the preview horse, and the Check methods show a buy button with the price unless the
 * item's PlayerPrefs flag is set. Buying deducts coins and sets that flag, and only owned items
 * become the selection. PlayLevel stores the selections in GlobalValue and loads a level-select
 * scene. Coins are re-read every frame, and a completed rewarded video adds a bonus.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using MalbersAnimations.Utilities;
using MalbersAnimations.Scriptables;

public class InAppPurchase : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so the most recently started instance is the one referenced.
    /// </summary>
    public static InAppPurchase ins;

    public bool testingAmount;

    [SerializeField]
    GameObject playerHorse;
    MaterialChanger matChanger;
    ActiveMeshes actvMesh;

    /// <summary>
    /// Scratch value shared by the four Check methods; it only means something right after one of
    /// them runs.
    /// </summary>
    int isPurchased;

    /// <summary>
    /// Last owned index for each part. PlayLevel saves these, not the browsed indices, so browsing
    /// to an unowned item and then leaving keeps the earlier choice.
    /// </summary>
    int selectedSkin;
    int selectedSaddle;
    int selectedMane;
    int selectedArmor;

    /// <summary>
    /// Currently browsed index for each part, which wraps within its HorseIAP array.
    /// </summary>
    int skinIndex;
    int saddleIndex;
    int maneIndex;
    int armorIndex;

    public HorseIAP InApp;
    int PlayerPurchased;
    /// <summary>
    /// Coin balance cached by UpdateCash; the Buy methods compare prices against this copy.
    /// </summary>
    int totalAmount;
    #region GUI
    [Separator("-- GUI --")]
    public Button btnPlay;
    public Button btnBuySkin;
    public Button btnBuySaddle;
    public Button btnBuyMane;
    public Button btnBuyArmor;

    public GameObject pnlMain;
    public GameObject pnlNotEnough;
    public Text txtCoins;
    public Text txtSkinPrice;
    public Text txtSaddlePrice;
    public Text txtManePrice;
    public Text txtArmorPrice;
    #endregion

    public UnityEvent EventNotEnough;
    public int VidoeWatchBonus = 500;

    // Start is called before the first frame update
    void Start()
    {
        ins = this;
        matChanger = playerHorse.GetComponent<MaterialChanger>();
        actvMesh = playerHorse.GetComponent<ActiveMeshes>();
        btnPlay.onClick.AddListener(PlayLevel);

        Time.timeScale = 1;

        armorIndex = saddleIndex = maneIndex = skinIndex = 0;

        // Index 0 of every category is marked owned on each start, so the default items never show
        // a buy button.
        PlayerPrefs.SetInt(InApp.skins[skinIndex].name, 1);
        PlayerPrefs.SetInt(InApp.saddles[saddleIndex].name, 1);
        PlayerPrefs.SetInt(InApp.manes[maneIndex].name, 1);
        PlayerPrefs.SetInt(InApp.armors[armorIndex].name, 1);

        UpdateCash();
    }

	private void OnEnable()
	{
        // Subscribed only while enabled and removed in OnDisable, so the reward handler runs only
        // while this shop is active.
        ConsoliAds.onRewardedVideoAdCompletedEvent += onRewardedVideoCompleted;
    }

	private void OnDisable()
	{
        ConsoliAds.onRewardedVideoAdCompletedEvent -= onRewardedVideoCompleted;
    }

	// Update is called once per frame
	void Update()
    {
        // Polling every frame keeps the label and totalAmount current after purchases and rewards,
        // without explicit refresh calls.
        UpdateCash();
    }

    public void PlaySound()
    {
    }

    #region ChangeSkinSaddleMane
    public void ChangeSkin(bool next)
    {
        PlaySound();

        // The preview steps material slot 0 in the same direction, while skinIndex is tracked
        // separately and wraps at InApp.skins.Length. For example, with 3 skins, next from index 2
        // goes to 0, and previous from 0 goes to 2.
        matChanger.materialList[0].ChangeMaterial(next);

        if (next)
        {
            skinIndex++;
            if (skinIndex > InApp.skins.Length - 1)
            {
                skinIndex = 0;
            }
        }
        else
        {
            skinIndex--;
            if (skinIndex < 0)
            {
                skinIndex = InApp.skins.Length - 1;
            }
        }
        CheckIfSkinPurchased();
    }

    public void ChangeSaddle(bool next)
    {
        PlaySound();

        // Slot 1 holds the saddle materials, matching the Mesh enum order in HorseCustomization.
        matChanger.materialList[1].ChangeMaterial(next);

        if (next)
        {
            saddleIndex++;
            if (saddleIndex > InApp.saddles.Length - 1)
            {
                saddleIndex = 0;
            }
        }
        else
        {
            saddleIndex--;
            if (saddleIndex < 0)
            {
                saddleIndex = InApp.saddles.Length - 1;
            }
        }
        CheckIfSaddlePurchased();
    }

    public void ChangeMane(bool next)
    {
        PlaySound();

        // Slot 2 holds the mane materials.
        matChanger.materialList[2].ChangeMaterial(next);

        if (next)
        {
            maneIndex++;
            if (maneIndex > InApp.manes.Length - 1)
            {
                maneIndex = 0;
            }
        }
        else
        {
            maneIndex--;
            if (maneIndex < 0)
            {
                maneIndex = InApp.manes.Length - 1;
            }
        }
        CheckIfManePurchased();
    }

    public void ChangeArmor(bool next)
    {
        PlaySound();
        
        if (next)
        {
            armorIndex++;
            if (armorIndex > InApp.armors.Length - 1)
            {
                armorIndex = 0;
            }
        }
        else
        {
            armorIndex--;
            if (armorIndex < 0)
            {
                armorIndex = InApp.armors.Length - 1;
            }
        }
        // Index 0 is the no-armor entry and sets mesh toggle 2 to option 1. Any other index sets
        // option 0 and picks armor material armorIndex-1, so index 3 uses material 2. This is the
        // same offset HorseCustomization applies to the saved id.
        if (armorIndex == 0)
        {
            actvMesh.ToggleMeshes[2].ToggleMesh(1);
        }
        else
        {
            actvMesh.ToggleMeshes[2].ToggleMesh(0);
            matChanger.materialList[3].ChangeMaterial(armorIndex-1);
        }
        CheckIfArmorPurchased();
    }
    #endregion
    /// <summary>
    /// Reads the ownership flag for the browsed skin; a missing key reads 0. If owned, it hides the
    /// buy button and makes the skin the selection. If not, it shows the button with the price and
    /// keeps the last owned skin selected.
    /// </summary>
    private void CheckIfSkinPurchased()
    {
        isPurchased = PlayerPrefs.GetInt(InApp.skins[skinIndex].name);
        if (isPurchased > 0)
        {
            btnBuySkin.gameObject.SetActive(false);
            selectedSkin = skinIndex;
        }
        else
        {
            btnBuySkin.gameObject.SetActive(true);
            txtSkinPrice.text = InApp.skins[skinIndex].price.ToString();
        }
    }

    /// <summary>
    /// Same rule as CheckIfSkinPurchased, applied to saddles.
    /// </summary>
    private void CheckIfSaddlePurchased()
    {
        isPurchased = PlayerPrefs.GetInt(InApp.saddles[saddleIndex].name);
        if (isPurchased > 0)
        {
            btnBuySaddle.gameObject.SetActive(false);
            selectedSaddle = saddleIndex;
        }
        else
        {
            btnBuySaddle.gameObject.SetActive(true);
            txtSaddlePrice.text = InApp.saddles[saddleIndex].price.ToString();
        }
    }

    /// <summary>
    /// Same rule as CheckIfSkinPurchased, applied to manes.
    /// </summary>
    private void CheckIfManePurchased()
    {
        isPurchased = PlayerPrefs.GetInt(InApp.manes[maneIndex].name);
        if (isPurchased > 0)
        {
            btnBuyMane.gameObject.SetActive(false);
            selectedMane = maneIndex;
        }
        else
        {
            btnBuyMane.gameObject.SetActive(true);
            txtManePrice.text = InApp.manes[maneIndex].price.ToString();
        }
    }

    /// <summary>
    /// Same rule as CheckIfSkinPurchased, applied to armors, where index 0 is the free no-armor
    /// entry.
    /// </summary>
    private void CheckIfArmorPurchased()
    {
        isPurchased = PlayerPrefs.GetInt(InApp.armors[armorIndex].name);
        if (isPurchased > 0)
        {
            btnBuyArmor.gameObject.SetActive(false);
            selectedArmor = armorIndex;
        }
        else
        {
            btnBuyArmor.gameObject.SetActive(true);
            txtArmorPrice.text = InApp.armors[armorIndex].price.ToString();
        }
    }

    #region BUYITEMS
    /// <summary>
    /// Buys the browsed skin when the cached coins cover its price, and an equal balance is enough.
    /// For example, 300 coins and a price of 250 leave 50. Otherwise it raises EventNotEnough.
    /// </summary>
    public void BuySkin()
    {
        PlaySound();

        if (totalAmount >= InApp.skins[skinIndex].price)
        {
            PurchaseItem(InApp.skins[skinIndex].name, InApp.skins[skinIndex].price);
            btnBuySkin.gameObject.SetActive(false);
            selectedSkin = skinIndex;
        }
        else
        {
            ShowNotEnough();
        }
    }

    /// <summary>
    /// Same flow as BuySkin, for the browsed saddle.
    /// </summary>
    public void BuySaddle()
    {
        PlaySound();

        if (totalAmount >= InApp.saddles[saddleIndex].price)
        {
            PurchaseItem(InApp.saddles[saddleIndex].name, InApp.saddles[saddleIndex].price);
            btnBuySaddle.gameObject.SetActive(false);
            selectedSaddle = saddleIndex;
        }
        else
        {
            ShowNotEnough();
        }
    }

    /// <summary>
    /// Same flow as BuySkin, for the browsed mane.
    /// </summary>
    public void BuyMane()
    {
        PlaySound();

        if (totalAmount >= InApp.manes[maneIndex].price)
        {
            PurchaseItem(InApp.manes[maneIndex].name, InApp.manes[maneIndex].price);
            btnBuyMane.gameObject.SetActive(false);
            selectedMane = maneIndex;
        }
        else
        {
            ShowNotEnough();
        }
    }

    /// <summary>
    /// Same flow as BuySkin, for the browsed armor.
    /// </summary>
    public void BuyArmor()
    {
        PlaySound();

        if (totalAmount >= InApp.armors[armorIndex].price)
        {
            PurchaseItem(InApp.armors[armorIndex].name, InApp.armors[armorIndex].price);
            btnBuyArmor.gameObject.SetActive(false);
            selectedArmor = armorIndex;

        }
        else
        {
            ShowNotEnough();
        }
    }
    #endregion
    /// <summary>
    /// Deducts the price from the stored fund and writes the owned flag under the item's name. The
    /// displayed balance catches up on the next Update.
    /// </summary>
    private void PurchaseItem(string name, int price)
	{
        GlobalValue.TotalCoins -= price;
        PlayerPrefs.SetInt(name, 1);
    }

    void ShowNotEnough()
	{
        EventNotEnough.Invoke();
	}

    public void PlayLevel()
    {
        // to Level Scene
        if (ConsoliAds.Instance.IsInterstitialAvailable(0) && !SIS.DBManager.isPurchased("no_ads"))
        {
            // An interstitial is shown only when one is ready and the "no_ads" item isn't owned.
            ConsoliAds.Instance.ShowInterstitial(0);
        }

        PlaySound();

        // Saves the last owned choices, not the browsed ones, for HorseCustomization to apply in
        // the level.
        GlobalValue.SkinId = selectedSkin;
        GlobalValue.SaddleId = selectedSaddle;
        GlobalValue.ManeId = selectedMane;
        GlobalValue.ArmorId = selectedArmor;

        // A missing "Mode" key reads 0 and loads LevelSelect1; any other value loads LevelSelect2.
        if ((PlayerPrefs.GetInt("Mode")) == 0)
        {
            SceneManager.LoadScene("LevelSelect1");
        }
        else
        {
            SceneManager.LoadScene("LevelSelect2");
        }
    }

    public void WatchRewardedVideo()
	{
        // Does nothing when no rewarded video is ready for placement 3.
        if (ConsoliAds.Instance.IsRewardedVideoAvailable(3))
        {
            ConsoliAds.Instance.ShowRewardedVideo(3);
        }
    }

    public void onRewardedVideoCompleted()
	{
        // Adds the bonus, then swaps the not-enough panel back to the main shop panel.
        GlobalValue.TotalCoins += VidoeWatchBonus;

        pnlNotEnough.SetActive(false);
        pnlMain.SetActive(true);

    }
    public void UpdateCash()
	{
        totalAmount = GlobalValue.TotalCoins;
        txtCoins.text = totalAmount.ToString();
	}

    public void loadScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void HomeButton()
    {
        PlaySound();
        // The interstitial check still runs after the scene load request, because LoadScene
        // switches scenes only after the current frame.
        SceneManager.LoadScene(0);

        if (ConsoliAds.Instance.IsInterstitialAvailable(4) && !SIS.DBManager.isPurchased("no_ads"))
        {
            ConsoliAds.Instance.ShowInterstitial(4);
        }
    }
}
