/*
 * Shows an error text on this object for four seconds and then hides it again; the object starts
 * hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ErrorMessageHandler : MonoBehaviour
{

    public Text m_ErrorText;
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void SetErrorMessage(string errorMsg)
    {
        m_ErrorText.text = errorMsg;
        // Activation comes first because a coroutine can't be started on an inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(ShowErrorMessage());
    }

    IEnumerator ShowErrorMessage()
    {
        yield return new WaitForSeconds(4.0f);
        gameObject.SetActive(false);
    }

}
