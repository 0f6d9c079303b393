/*
 * One entry in a country list that stores a country code and shows it as text beside its flag.
 */
using UnityEngine;

public class CountrySelectionEntry : MonoBehaviour
{
	public tk2dTextMesh countryCodeText;
	public SpriteRenderer countryFlagRenderer;
	
	private string countryCode = string.Empty;

	public void SetCountryCode(string countryCode)
	{
		this.countryCode = countryCode;

		Sprite flagSprite = GameManager.Instance.GetCountryFlagSprite(countryCode);

		// When GameManager has no flag for the code, the flag object is hidden and only the text
		// shows.
		if (flagSprite == null)
		{
			countryFlagRenderer.gameObject.SetActive(false);
		}
		else
		{
			countryFlagRenderer.gameObject.SetActive(true);
			
			countryFlagRenderer.sprite = flagSprite;
		}
		
		countryCodeText.text = countryCode;
	}

	public string GetCountryCode()
	{
		return countryCode;
	}
}
