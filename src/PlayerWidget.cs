/*
 * Binds a name input to GameController.PlayerName: the stored name is loaded on enable and every
 * edit is written back at once.
 */
using UnityEngine;
public class PlayerWidget : MonoBehaviour
{
    public UIInput PlayerNameInput;
    void Awake()
    {
        if (PlayerNameInput == null) PlayerNameInput = GetComponent<UIInput>();
         EventDelegate.Add(PlayerNameInput.onChange, PlayrNameOnChange);

    }
    void OnEnable()
    {
        PlayerNameInput.value = GameController.PlayerName;
    }
    void PlayrNameOnChange()
    {
        GameController.PlayerName = PlayerNameInput.value;
    }
}
