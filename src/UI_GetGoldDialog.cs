using UnityEngine;
using UnityEngine.UI;
 
/// <summary>
/// Adds nothing beyond UIBase; Start and Update are empty.
/// </summary>
public class UI_GetGoldDialog : UIBase
{
    void Start()
    {
  
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
