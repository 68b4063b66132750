using UnityEngine;
using UnityEngine.UI;

public class WishListPanelController : MonoBehaviour
{
    private Image img_1, img_2, img_3, img_4, img_5 ;
       
    // Use this for initialization
    void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        
	}
}
