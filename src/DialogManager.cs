/*
 * Static helpers that clone one of four dialog prefabs and fill in its title and button labels.
 * The one- and two-button variants also set body text. Each method returns the new Dialog so the
 * caller can work with it further.
 */
using UnityEngine;

public class DialogManager : SingletonScript<DialogManager> {

  public static bool visible = false;

  public Dialog oneButtonDialogPrefab;
  public Dialog twoButtonDialogPrefab;
  public Dialog threeButtonDialogPrefab;
  public Dialog fourButtonDialogPrefab;

  public AnimationCurve slideInCurve;

  public static Dialog ShowOneButtonDialog(string title, string bodyText, string button1Message) {
    // Instantiate clones the prefab as a new object in the scene, and every call creates a
    // separate dialog.
    var d = Instantiate(i.oneButtonDialogPrefab);

    // Titles are always shown upper-cased, while body and button text are kept exactly as passed
    // in.
    d.titleText.Text = title.ToUpper();
    d.bodyText.Text = bodyText;
    d.buttonText[0].Text = button1Message;

    return d;
  }

  public static Dialog ShowTwoButtonDialog(string title, string bodyText, string button1Message, string button2Message) {
    var d = Instantiate(i.twoButtonDialogPrefab);

    d.titleText.Text = title.ToUpper();
    d.bodyText.Text = bodyText;

    d.buttonText[0].Text = button1Message;
    d.buttonText[1].Text = button2Message;

    return d;
  }

  /// <summary>
  /// The three- and four-button variants take no body text, so bodyText on those prefabs is left as
  /// authored.
  /// </summary>
  public static Dialog ShowThreeButtonDialog(string title, string button1Message, string button2Message, string button3Message) {
    var d = Instantiate(i.threeButtonDialogPrefab);

    d.titleText.Text = title.ToUpper();

    // Button labels fill buttonText in argument order, so the prefab's array must have at least as
    // many entries as buttons passed in.
    d.buttonText[0].Text = button1Message;
    d.buttonText[1].Text = button2Message;
    d.buttonText[2].Text = button3Message;

    return d;
  }

  public static Dialog ShowFourButtonDialog(string title, string button1Message, string button2Message, string button3Message, string button4Message) {
    var d = Instantiate(i.fourButtonDialogPrefab);

    d.titleText.Text = title.ToUpper();

    d.buttonText[0].Text = button1Message;
    d.buttonText[1].Text = button2Message;
    d.buttonText[2].Text = button3Message;
    d.buttonText[3].Text = button4Message;

    return d;
  }

}
