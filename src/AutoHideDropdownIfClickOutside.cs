/*
 * Each frame while the left mouse button is held, hides the assigned dropdown if the pointer is
 * outside this object's RectTransform.
 */
using UnityEngine;

public class AutoHideDropdownIfClickOutside : MonoBehaviour
{
    public TMPro.TMP_Dropdown dropdown;

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (!RectTransformUtility.RectangleContainsScreenPoint(GetComponent<RectTransform>(), Input.mousePosition, Camera.main))
            {
                dropdown.Hide();
            }
        }
    }
}
