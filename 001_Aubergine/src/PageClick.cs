using UnityEngine;

public class PageClick : MonoBehaviour, MainMenuClick {
	public Behaviour page;
	public Behaviour rootMenu;

	/* open the page in place of the root menu; the page's back button turns them back */
	public void OnClick() {
		page.enabled = true;
		rootMenu.enabled = false;
	}
}
