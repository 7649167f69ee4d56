using UnityEngine;

public class IOSContentsController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (!Day7ADLib.Instance.isUseDay7Ad())
        {
            // Checked only once at startup; later flag changes won't re-show this.
            gameObject.SetActive(false);
        }
    }
   
}
