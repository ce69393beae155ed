/*
 * Shows the billboard canvas while this component is enabled and hides it while disabled.
 */
using UnityEngine;

public class ProfileHolder : MonoBehaviour
{
    public UnityEngine.UI.Text nicknameText;
    public UnityEngine.UI.Image avatarImage;
    [Space]
    public BillboardObject billboardCanvas;

    void OnEnable()
    {
        if(billboardCanvas)
        {
            billboardCanvas.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if(billboardCanvas)
        {
            billboardCanvas.gameObject.SetActive(false);
        }
    }
}
