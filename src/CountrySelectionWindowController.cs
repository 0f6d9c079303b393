/*
 * Country picker window that closes on Space, Return or Escape; a quick tap on an entry sets the
 * player's country, then closes the window.
 */
using UnityEngine;

public class CountrySelectionWindowController : WindowController
{
	public MenuCountrySelectionList countrySelectionList;
	
	public Collider scrollAreaCollider;

	private void OnEnable()
	{
	}
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
		{
			Continue();
		}
	}
	
	public void Continue()
	{
		DeactivateWindow();
		GameManager.Instance.ContinueAfterMenu();
	}

	public void ReleaseHandler(GestureInfo gestureInfo)
	{
		Ray ray = Camera.main.ScreenPointToRay(gestureInfo.LastTouch.position);
		
		// A release after more than 0.2 s, or from a moving gesture, is treated as scrolling
		// rather than selection and is ignored.
		if ((gestureInfo.GetTotalDeltaTime() > 0.2) || gestureInfo.isMoveGesture)
		{
			return;
		}
		
		RaycastHit hit;
		
		// The tap must first fall inside the scroll area and then hit a collider on the
		// CountrySelector layer, whose mask is 1 shifted by that layer's index.
		if (scrollAreaCollider.Raycast(ray, out hit, 1000f))
		{
			int layerMask = 1 << LayerMask.NameToLayer("CountrySelector");
			
			if (Physics.Raycast(ray, out hit, 1000f, layerMask))
			{
				Collider hitCollider = hit.collider;

				CountrySelectionEntry entry = hitCollider.gameObject.GetComponent<CountrySelectionEntry>();
				
				if (entry != null) 
				{
					string countryCode = entry.GetCountryCode();

					string initialCountryCode = GameManager.Instance.PlayerCountryCode;

					GameManager.Instance.PlayerCountryCode = countryCode;

					// The game is saved only when the code actually changed; picking the current
					// country just closes the window.
					if (countryCode != initialCountryCode)
					{
						SaveLoad.Save();
					}

					Continue();
					return;
				}
			}
		}
	}		
}
