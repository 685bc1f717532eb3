/*
 * A shop entry that shows its cost and hands clicks to ShopManager.BuyItem. A permanent item
 * stores its bought state in PlayerPrefs and hides its Button once bought.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopItem : MonoBehaviour
{
    public TextMesh Text;
    public UnityEngine.UI.Text UiText;
    public ShopManager ShopManager;
    public bool IsPermanent;

    [SerializeField] private CyraTo.Enums.BuyMoney Identifier;
    public CyraTo.Enums.BuyMoney s_identifier
    {
        get { return Identifier; }
        set { Identifier = value; }
    }
    public int ItemCost;
    public ShopItemType Type;
    public string Sign = "$";

    public GameObject Button;
    public bool IsBought;

    private void OnValidate()
    {
        UpdateText();
    }

    private void Start()
    {
        if (IsPermanent)
        {
            // An item marked bought in the Inspector is written to PlayerPrefs as bought.
            if (IsBought)
            {
                BuyPermanentItem();

            }
            else
            {
                // The key is Shop_ followed by the enum member names of Type and Identifier, so
                // renaming either member loses the saved purchase.
                IsBought = PlayerPrefs.GetInt(string.Format("Shop_{0}_{1}", Type, Identifier), 0) == 1;
                Button.gameObject.SetActive(!IsBought);
            }
        }

        UpdateText();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        ShopManager.BuyItem(this);
    }

    public void OnClick()
    {
        ShopManager.BuyItem(this);
    }

    public void BuyPermanentItem()
    {
        IsBought = true;
        PlayerPrefs.SetInt(string.Format("Shop_{0}_{1}", Type, Identifier), 1);
        Button.gameObject.SetActive(!IsBought);
    }

    private void UpdateText()
    {
        if (Text != null)
        {
            // With ItemCost 25 and Sign "$" this shows "25 $".
            Text.text = string.Format("{0} {1}", ItemCost, Sign);
        }

        if (UiText != null)
        {
            UiText.text = string.Format("{0} {1}", ItemCost, Sign);
        }
    }
}
