/*
 * Shows one line of text and destroys itself three seconds after Start.
 */
using UnityEngine;

public class Toast : MonoBehaviour
{
    public TextMesh _goToast;

    void Start()
    {
        Destroy(gameObject, 3f);
    }

    public void SetToast(string strVal)
    {
        _goToast.text = strVal;
    }
}
