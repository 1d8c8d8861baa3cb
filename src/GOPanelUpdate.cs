/*
 * On each enable, shows the unfilled share of fillBar as a whole percentage, so a fill of 0.634
 * shows 37.
 */
using UnityEngine;
using UnityEngine.UI;

public class GOPanelUpdate : MonoBehaviour
{
    public Text commentSpot;
    public Image fillBar;

    private void OnEnable()
    {
        commentSpot.text = "好可惜，还差" + (100 - fillBar.fillAmount * 100).ToString("0") + "%";
    }
}
