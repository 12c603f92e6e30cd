/*
 * Turns each map button into a buy-or-select control for one map, using the static state in Maps
 * and the coin total in UI. Start works out the button's global map number from where it sits in
 * the hierarchy, looks up that map's price and draws the button's state. Start also sets fixed
 * label texts on the maps panel and hides every "Btn Map Coming Soon" child. A click either
 * selects an unlocked map or buys an accessible one, and then every BtnMap on screen redraws so
 * that only one selection border stays visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnMap : MonoBehaviour {

    public GameObject txtPrice;
    public GameObject iconLock;
    public Image outline;
    public Image iconMap;
    public GameObject selectedBorder;
    [SerializeField]
    private Color lockColor;
    [SerializeField]
    private Color unlockColor;

    /// <summary>
    /// Global map number. It is valid only after Start and is read by OnClick and UpdateView.
    /// </summary>
    private int index;
    private int priceMap;

    void Start ()
    {
        // Combines this button's slot with its row's slot, which assumes every row holds as many
        // buttons as this one. For example, the second button (sibling 1) in the third row (parent
        // sibling 2) of three-button rows gives 1 + 3*2 = 7.
        index = transform.GetSiblingIndex();
        int indexParent= transform.parent.GetSiblingIndex();
        int parentChildCount= transform.parent.childCount;
        index += parentChildCount*indexParent;
        try
        {
            // If the lookup throws, the exception is swallowed and priceMap keeps its default of
            // 0.
            priceMap = Maps.GetPriceMap(index);
        }
        catch(System.Exception)
        {

        }
        // Runs after index and priceMap are set, because UpdateView reads both.
        UpdateView();
      
        GameObject.Find("UI").transform.Find("Panel Maps/txtLevels").GetComponent<Text>().text = "选择关卡";

         GameObject.Find("UI").transform.Find("Panel Maps/Vertical Group/Horizontal Group/Btn Map/txt Title Map").GetComponent<Text>().text = "第一关";
        GameObject.Find("UI").transform.Find("Panel Maps/Vertical Group/Horizontal Group/Btn Map (1)/txt Title Map").GetComponent<Text>().text = "第二关";
        GameObject.Find("UI").transform.Find("Panel Maps/Vertical Group/Horizontal Group/Btn Map (2)/txt Title Map").GetComponent<Text>().text = "第三关";

        GameObject.Find("UI").transform.Find("Panel Maps/Btn Garage/txt Garage").GetComponent<Text>().text = "车辆";
        // Walks two levels, rows first and then the buttons in each row. Every BtnMap's Start
        // repeats this same pass.
        foreach (Transform match in GameObject.Find("UI").transform.Find("Panel Maps/Vertical Group"))
        {
            foreach (Transform match2 in match)
            {
                if (match2.name.StartsWith("Btn Map Coming Soon"))
                {
                    match2.gameObject.SetActive(false);
                }
            }
        }
    }
   



    public void OnClick(){
        // Map numbers at or beyond Maps.countMaps make the click do nothing.
        if (Maps.countMaps > index)
        {
            if (Maps.GetUnlock(index))
            {
                Maps.currentMap = index;
                foreach (BtnMap match in FindObjectsOfType<BtnMap>())
                {
                    match.UpdateView();
                }
            }else
            if (Maps.GetAccess(index))
            {
                // Buys only when the coins cover the price. A price of 500 with 499 coins leaves
                // everything unchanged.
                if (priceMap <= UI.currentCoins)
                {
                    Maps.Unlock(index);
                    UI.currentCoins -= priceMap;
                    Maps.currentMap = index;
                    // Redraws all buttons, not just this one, so the previously selected map loses
                    // its border.
                    foreach (BtnMap match in FindObjectsOfType<BtnMap>())
                    {
                        match.UpdateView();
                    }
                }
            }
        }
    }

    public void UpdateView()
    {
         if (Maps.GetUnlock(index))
            {
            
            iconLock.SetActive(false);
            txtPrice.SetActive(false);
            outline.color = unlockColor;
        }
        else
            {
                // A locked map shows its price when it can be bought. Otherwise it shows a fixed
                // prefix followed by its own index, and a map past countMaps keeps whatever text
                // it already had.
                if(Maps.GetAccess(index))
                {
                   
                    txtPrice.GetComponent<Text>().text = priceMap.ToString();
                }else
                if (Maps.countMaps > index)
                {
                txtPrice.GetComponent<Text>().text = "完成关卡 " + (index).ToString();
                }
                outline.color = lockColor;
            }
        if (Maps.currentMap == index)
        {
            selectedBorder.SetActive(true);
        }else
        {
            selectedBorder.SetActive(false);
        }
    }
}
