/*
 * Reusable pop-up showing a title and description with optional accept and close callbacks, which
 * Init sets before Interact or Close can use them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SYLELIX;

public class UIGenericPopUp : MonoBehaviour {

    [SerializeField]
    Text title;
    [SerializeField]
    Text description;
    [SerializeField]
    Button button;
    [SerializeField]
    Button buttonClose;

    Action _onAccept, _onClose;

    public virtual void Init(string titleText,string descText, Action onAccept, Action onClose)
    {
        _onAccept = onAccept;
        _onClose = onClose;

        title.text = titleText;
        description.text = descText;
        // A button is shown only when its callback is supplied, so a null onClose hides the close
        // button.
        button.gameObject.SetActive(_onAccept != null);
        buttonClose.gameObject.SetActive(_onClose != null);
    }

    public virtual void Interact () {
        // Close runs first, so accepting fires onClose before onAccept.
        Close();
        if (_onAccept != null)
            _onAccept();
	}

    public virtual void Close()
    {
        UI.Hide(gameObject);
        if (_onClose != null)
            _onClose();
    }
}
