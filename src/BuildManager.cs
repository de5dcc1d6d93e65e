/*
 * Returns to the first scene in the build list whenever F1 is pressed, checked once per frame in
 * Update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuildManager : MonoBehaviour
{
    public GameObject WebGLCanvas;
	public GameObject WarningPanel;

	void Awake() {
	}

	// Update is called once per frame
	void Update()
    {

        if (UnityEngine.Input.GetKeyDown(KeyCode.F1))
        {
            SceneManager.LoadScene(0);
        }
    }
}
