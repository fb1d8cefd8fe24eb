/*
 * Each frame, shows the progress of gamplaymanager.asyncLoad as a whole-number percentage in a
 * Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPercentage2 : MonoBehaviour
{
    private float Fill_Amount;
    public Text _MyText;
    // Use this for initialization
    void Start()
    {
        Fill_Amount = 0;
        _MyText.text = "0%";
        Fill_Amount = GetComponent<Image>().fillAmount;
    }

    // Update is called once per frame
    void Update()
    {
        // Until asyncLoad is set, the text stays "0%".
        if (gamplaymanager.asyncLoad != null)
        {
            Fill_Amount = gamplaymanager.asyncLoad.progress;
            // Floored, so 0.456 gives "45%".
            _MyText.text = Mathf.Floor(gamplaymanager.asyncLoad.progress * 100).ToString() + "%";
        }
    }

}
