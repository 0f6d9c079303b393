/*
 * Places this object just below the guiCopy object and 1 unit lower on z, then copies guiCopy's
 * GUIText every frame, so the text follows it as a shadow.
 */
using UnityEngine;

public class ScoreShadow : MonoBehaviour {

    public GameObject guiCopy;

	void Awake () {
        Vector3 pos = new Vector3(guiCopy.transform.position.x, guiCopy.transform.position.y - 0.005f, guiCopy.transform.position.z - 1);
        transform.position = pos;
    }

    private void Update()
    {
        guiText.text = guiCopy.guiText.text;
    }
}
