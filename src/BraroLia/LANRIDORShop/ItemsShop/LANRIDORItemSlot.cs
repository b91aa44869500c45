/*
 * Drives one shop slot that shows a single balance item and switches its buy, select and selected
 * buttons. SetItemBalance must run first: it stores the item and its slot index, sets the text
 * keys, reads ownership from PlayerPrefs and refreshes the buttons. BuyItem takes the cost from
 * the saved money and marks the item owned. SelectItem stores the item's name as the selected one
 * and asks the shop to refresh every slot. Items whose melee field is 1 never show the select
 * buttons.
 */
using BraroLia.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace BraroLia.LANRIDORShop.ItemsShop
{
  public class LANRIDORItemSlot : MonoBehaviour
  {
    public LANRIDORTextLocalizator titleText;
    public LANRIDORTextLocalizator costText;
    public LANRIDORTextLocalizator descriptionText;

    public GameObject buttonBuyItem;
    public GameObject buttonSelectItem;
    public GameObject buttonSelectedItem;

    private ItemBalance item;

    private int index;

    private bool isBought = false;

    public void ActivateButtons()
    {
      buttonBuyItem.SetActive(!isBought);

      if (item.melee == 1)
      {
        buttonSelectedItem.SetActive(false);
        buttonSelectItem.SetActive(false);
      }
      else
      {
        // Select is offered only for an owned item that is not already selected. Selected shows
        // whenever the stored name matches, so two items sharing a name would both show it.
        buttonSelectItem.SetActive(isBought && PlayerPrefs.GetString("selectedItem") != item.name);
        buttonSelectedItem.SetActive(PlayerPrefs.GetString("selectedItem") == item.name);
      }
    }

    public void SetItemBalance(ItemBalance itemBalance, int index)
    {
      this.index = index;

      item = itemBalance;

      if (item.melee == 1)
      {
        buttonSelectedItem.SetActive(false);
        buttonSelectItem.SetActive(false);
      }

      titleText.TextKey = item.name;
      costText.TextKey = item.varItemCost;

      // A missing key reads as 0, which means not bought. Any nonzero value counts as bought.
      isBought = !(PlayerPrefs.GetInt(item.varHasItem) == 0);

      ActivateButtons();
    }

    public void BuyItem()
    {
      if (!isBought)
      {
        // Money is reloaded before it is read, so the check uses the stored amount.
        LANRIDORVariables.Instance.LoadVariable("%MONEY%");

        int money = LANRIDORVariables.Instance.GetInt("%MONEY%");

        // A cost equal to the money is enough and leaves 0.
        if (money >= this.item.cost)
        {
          LANRIDORVariables.Instance.SaveVariable("%MONEY%", money - this.item.cost);

          PlayerPrefs.SetInt(this.item.varHasItem, 1);

          if (item.melee == 1)
          {
            // The key is offset by 8 from the slot index. For example, slot 9 writes
            // steemTypeBoth1.
            PlayerPrefs.SetInt("steemTypeBoth" + (index-8), 1);
          }

          isBought = true;
          ActivateButtons();
          LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", item.name);

          if (item.melee == 0)
            GBNHZshow.Instance.Show("buyitem");
          else
            GBNHZshow.Instance.Show("buyfluid");
        }else{
          // When money is short, only NO_MONEY is raised and nothing else changes.
          LANRIDOREventManager.TriggerEvent(LANRIDOREvent.NO_MONEY);
        }
      }
    }

    public void SelectItem()
    {
      LANRIDORFlurry.Instance.pSetEventKeyVal("Use Item", item.name);
      PlayerPrefs.SetString("selectedItem", this.item.name);

      PlayerPrefs.SetInt("currentVipe", index);

      // This needs a LANRIDORItemsShop in the scene, and it refreshes every slot so the previous
      // selection loses its Selected button.
      FindObjectOfType<LANRIDORItemsShop>().ChangeSelectedWeapon();
    }
  }
}
