/*
 * A button that flips between on and off, showing onColor and onText or offColor and offText on
 * its Image and child Text. Awake draws the initial isToggled state, and Start hooks the button's
 * click. Each click flips the state, redraws, and raises StateChanged with the new value. SetState
 * changes and redraws without raising it. ToggleEvent carries the bool.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class Toggle : MonoBehaviour
{
    Image image;
    Text title;
    Button button;

    public string onText;
    public string offText;

    public Color onColor;
    public Color offColor;

    public bool isToggled;

    public bool interactable
    {
        get
        {
            return button.interactable;
        }
        set
        {
            button.interactable = value;
        }
    }

    public ToggleEvent StateChanged;

    void Awake()
    {
        button = this.GetRequiredComponent<Button>();

        UpdateState();
    }

    void Start()
    {
        button.onClick.AddListener(ToggleClicked);
    }

    void UpdateState()
    {

        // The components are fetched lazily, so SetState still works if it is called before Awake.
        if (image == null)
        {
            image = this.GetRequiredComponent<Image>();
        }
        if (title == null)
        {
            title = this.GetRequiredComponentInChildren<Text>();
        }
        if (isToggled)
        {
            image.color = onColor;
            title.text = onText;
        }
        else
        {
            image.color = offColor;
            title.text = offText;
        }
    }

    public void ToggleClicked()
    {

        isToggled = !isToggled;

        UpdateState();

        StateChanged.Invoke(isToggled);
    }

    public void SetState(bool state)
    {

        isToggled = state;
        UpdateState();
    }
}

[System.Serializable]
public class ToggleEvent : UnityEvent<bool>
{
}
