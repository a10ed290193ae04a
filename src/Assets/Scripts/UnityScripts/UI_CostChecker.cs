/*
 * Keeps a build button's cost label and color in step with the economy. Awake resolves the item
 * name, defaulting to the GameObject name, and shows its prices. While the button is enabled,
 * DoUpdate checks every half second whether stock covers the prices and tints the button by
 * affordability and by whether it was clicked.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_CostChecker : MonoBehaviour {
	public Text costText;
	public string itemName;
	Build_Costs buildCosts;
	Image parentImage;
	public bool clicked = false;
	public Color originalColor;

    public Color toggleColor = new Color(0.07f, 0.07f, 0.07f, 0.9f);
	Button parentButton;
    /// <summary>
    /// Written as byte values divided by 255, with alpha 0.9.
    /// </summary>
    static Color newColor = new Color(45.0f / 255.0f, 40.0f / 255.0f, 30.0f / 255.0f, 0.9f);
    static Color newCantAfford = new Color(80.0f / 255.0f, 75.0f / 255.0f, 60.0f / 255.0f, 0.9f);
    Enconomy_Manager storage;
    prices itemPrices;
    WaitForSeconds wait = new WaitForSeconds(0.5f);
	void Awake(){
		parentButton = GetComponent<Button> ();
		parentImage = GetComponent<Image>();
        storage = Enconomy_Manager.singleton;

        if (itemName == string.Empty)
        {
            itemName = gameObject.name;
        }
        buildCosts = Build_Costs.singleton;
        if (costText != null)
        {
            costText.text = GetCost();
        }
	}

    void OnEnable()
    {
        // Records the image color at enable time as the clicked-and-affordable color.
        originalColor = parentImage.color;
        StartCoroutine("DoUpdate");
    }

    void OnDisable()
    {
        StopCoroutine("DoUpdate");
    }

    /// <summary>
    /// Runs one check, waits on the shared half-second wait, then starts a fresh copy of itself,
    /// forming a repeating loop that OnDisable stops by name.
    /// </summary>
    IEnumerator DoUpdate()
    {
        if (costText != null)
        {
            costText.text = GetCost();
        }
        if (CanAfford())
        {
                if (!clicked)
                {
                    parentImage.color = newColor;
                }
                else
                {
                    parentImage.color = originalColor;
                }
                parentButton.interactable = true;
        }
        else
        {
            if (!clicked)
            {
                parentImage.color = newCantAfford;
            }
            else
            {
                parentImage.color = toggleColor;
            }
        }
        yield return wait;
        StartCoroutine("DoUpdate");
        yield return null;
    }

	string GetCost(){
        itemPrices = buildCosts.GetPrices(itemName);
		// Example: prices 10, 5, 0 and 2 give "Cost : 10 - 5 - 0 - 2".
		string returnText = "Cost : " + itemPrices.lumber + " - "+ itemPrices.minerals + " - "+ itemPrices.stone + " - " + itemPrices.bp;

		return returnText;
	}

	public bool CanAfford(){
		if (buildCosts == null) {
			buildCosts = Build_Costs.singleton;
		}
		if (itemName == string.Empty) {
			itemName =transform.name;
		}
		itemPrices = buildCosts.GetPrices (itemName);
		bool _canAfford = true;
		// Any single price above its stock makes the item unaffordable; an equal amount is enough,
		// so 10 lumber costed against 10 stored passes.
		if (itemPrices.lumber > storage.lumber ||
			itemPrices.minerals > storage.minerals ||
			itemPrices.stone > storage.stone ||
			itemPrices.bp > storage.buildPoints) {
			_canAfford = false;
			return _canAfford;
		} 
		return _canAfford;
	}

	public void Clicked(){
		clicked = true;
	}


}
