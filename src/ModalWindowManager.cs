using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// Represents an event-driven button entry for use in a modal window.
/// </summary>
public class EventButtonDescription {
    /// <summary>
    /// Text displayed on the button.
    /// </summary>
    public  string              _ButtonTitle;
    /// <summary>
    /// Background sprite for the button.
    /// </summary>
    public  Sprite              _ButtonBackground;
    /// <summary>
    /// Function to execute when the button is clicked.
    /// </summary>
    public  UnityAction         _Action;

    /// <summary>
    /// Creates a new EventButtonDescription.
    /// </summary>
    /// <param name="title">Button label.</param>
    /// <param name="buttonBackground">Sprite for the button background.</param>
    /// <param name="action">Action to invoke on click.</param>
    public EventButtonDescription (string title, Sprite buttonBackground, UnityAction action) {
        // A null action is stored as given.
        _ButtonTitle = title;
        _ButtonBackground = buttonBackground;
        _Action = action;
    }
}

/// <summary>
/// Describes the content of a modal window: title, context, images and up to three buttons.
/// </summary>
public class ModalWindowDescription {

    /// <summary>
    /// Modal title string.
    /// </summary>
    public string Title;
    /// <summary>
    /// Modal context string.
    /// </summary>
    public string Context;
    /// <summary>
    /// Sprite for the modal icon image.
    /// </summary>
    public Sprite IconImage;
    /// <summary>
    /// Sprite for the modal panel background.
    /// </summary>
    public Sprite PanelBackgroundImage;

    /// <summary>
    /// Event button description for button #1.
    /// </summary>
    public EventButtonDescription Button1;
    /// <summary>
    /// Event button description for button #2.
    /// </summary>
    public EventButtonDescription Button2;
    /// <summary>
    /// Event button description for button #3.
    /// </summary>
    public EventButtonDescription Button3;

    /// <summary>
    /// Creates a default modal window description.
    /// </summary>
    public ModalWindowDescription () {
        // The placeholder texts make a window that was never filled in easy to spot.
        Title = "TITLE";
        Context = "CONTEXT";
        IconImage = null;
        PanelBackgroundImage = null;
        Button1 = null;
        Button2 = null;
        Button3 = null;
    }

    /// <summary>
    /// Creates a modal window description with title, context, icon, and optional background.
    /// </summary>
    /// <param name="title">Modal title string.</param>
    /// <param name="context">Modal context/body string.</param>
    /// <param name="iconImage">Icon sprite for the modal.</param>
    /// <param name="background">Optional background sprite for the modal panel.</param>
    public ModalWindowDescription (string title, string context, Sprite iconImage, Sprite background = null) {
        Title = title;
        Context = context;
        IconImage = iconImage;
        PanelBackgroundImage = background;
        // Every button starts as null; callers set the buttons they need afterwards.
        Button1 = null;
        Button2 = null;
        Button3 = null;
    }
}
