/*
 * Shows shop slots as pages that are moved with Prev and Next. Start seeds defaults in
 * PlayerPrefs, restores the saved page, binds each slot to the balance item with the same index,
 * hides any spare slots and then calls Show. Show saves the page, toggles the arrows, moves the
 * cameras transform, shows the visible window of slots and raises UPDATE_GUI. PrevPage and
 * NextPage move the page by slideSlotCountToSlide and keep it in the range 0 to pagesTotal minus
 * 1.
 */
using UnityEngine;

namespace BraroLia.LANRIDORShop.ItemsShop
{
  public class LANRIDORItemsShop : MonoBehaviour
  {

    public GameObject buttonPrev;
    public GameObject buttonNext;
    public int pagesTotal;
    public int pageIndex;

    [SerializeField]
    private Transform cameras;

    public LANRIDORItemSlot[] items;
    public int slotCountOnScene = 3;
    public int slotCountTotal = 6;
    public int slideSlotCountToSlide = 1;

    [SerializeField]
    private float offset = 100;

    private void Start()
    {
      // On first run, the first balance item becomes the selected one and its steemTypeBoth0 flag
      // is set.
      if (!PlayerPrefs.HasKey("selectedItem"))
      {
        PlayerPrefs.SetString("selectedItem", LANRIDORShopBalance.Instance.items[0].name);
        PlayerPrefs.SetInt("steemTypeBoth0", 1);
      }

      if (!PlayerPrefs.HasKey("itemsShopPageIndex"))
      {
        PlayerPrefs.SetInt("itemsShopPageIndex", pageIndex);
      }
      else
      {
        // The saved page is clamped so that a smaller pagesTotal cannot leave pageIndex out of
        // range.
        pageIndex = Mathf.Clamp(PlayerPrefs.GetInt("itemsShopPageIndex"), 0, pagesTotal - 1);
      }

      Debug.Log("ItemShop Init " + LANRIDORShopBalance.Instance.items.Count);

      // The items array needs at least slotCountTotal entries.
      for (int i = 0; i < slotCountTotal; i++)
      {
        if (i < LANRIDORShopBalance.Instance.items.Count)
        {
          items[i].SetItemBalance(LANRIDORShopBalance.Instance.items[i], i);
        }
        else
        {
          items[i].gameObject.SetActive(false);
        }
      }

      Show();
    }

    public void ChangeSelectedWeapon()
    {
      // This loops over the balance count, so items must be at least that long.
      for (int i = 0; i < LANRIDORShopBalance.Instance.items.Count; i++)
      {
        items[i].ActivateButtons();
      }
    }

    public void Show()
    {
      PlayerPrefs.SetInt("itemsShopPageIndex", pageIndex);
      // With pagesTotal 4, page 0 hides Prev and page 3 hides Next.
      buttonPrev.SetActive(pageIndex > 0);
      buttonNext.SetActive(pageIndex < pagesTotal - 1);

      // The camera moves offset units per step of pageIndex. For example, pageIndex 2 puts it at x =
      // 200 with the default offset of 100.
      cameras.localPosition = new Vector3(pageIndex * offset, cameras.localPosition.y,
          cameras.localPosition.z);

      // pageIndex is the first visible slot. With pageIndex 2 and slotCountOnScene 3, slots 2 to 4
      // are shown. Slots beyond the end of the balance list stay hidden.
      for (int i = 0; i < slotCountTotal; i++)
      {
        items[i].gameObject.SetActive(
              i >= pageIndex && i < pageIndex + slotCountOnScene && i < LANRIDORShopBalance.Instance.items.Count);
      }

      LANRIDOREventManager.TriggerEvent(LANRIDOREvent.UPDATE_GUI);
    }

    public void PrevPage()
    {
      // With pageIndex 0 and a step of 1, Clamp turns -1 into 0, so the page stays at 0.
      pageIndex = Mathf.Clamp(pageIndex - slideSlotCountToSlide, 0, pagesTotal - 1);
      Show();
    }

    public void NextPage()
    {
      pageIndex = Mathf.Clamp(pageIndex + slideSlotCountToSlide, 0, pagesTotal - 1);
      Show();
    }

    private void OnEnable()
    {
      // Opening and closing the shop are each reported as an analytics event.
      LANRIDORFlurry.Instance.pSetEventStr("Shop");
    }

    private void OnDisable()
    {
      LANRIDORFlurry.Instance.pSetEventStr("Close Shop");
    }
  }
}
