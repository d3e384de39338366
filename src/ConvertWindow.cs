/*
 * On a button click, logs the code typed in the input field and passes it to
 * UnityHelper.Unity_ConvertCode; CloseWindow only clears the field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConvertWindow : MonoBehaviour
{
    [SerializeField]
    private Button _alvaRaConvertButton;

 
    [SerializeField]
    private TMP_InputField _alvaRaInputField;

    public void Awake()
    {
        _alvaRaConvertButton.onClick.AddListener(AlvaraConvertButtonOnClicked);
    }

    private void AlvaraConvertButtonOnClicked()
    {
        Debug.Log("当前输入的兑换码："+ _alvaRaInputField.text);
        UnityHelper.Unity_ConvertCode( _alvaRaInputField.text);
    }

    public void CloseWindow()
    {
        _alvaRaInputField.text = string.Empty;
    }
}
