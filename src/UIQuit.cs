using UnityEngine;
using UnityEngine.UI;

public class UIQuit : MonoBehaviour
{
    public GameObject Content;
    public Button Accept;
    public Button Cancel;

    void Start()
    {
        Accept.onClick.AddListener(() =>
        {
            Application.Quit();
        });

        Cancel.onClick.AddListener(() =>
        {
            Content.gameObject.SetActive(false);
        });
    }

    // Update is called once per frame
    void Update()
    {
#if UNITY_ANDROID
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Content.gameObject.SetActive(true);
        }
#endif
    }
}
