using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Applies Letter.Color to this Image whenever GetPuzzleColor.Event is raised; every instance
/// subscribes once in Awake and leaves at OnDestroy.
/// </summary>
public class GetPuzzleColor : MonoBehaviour
{
    public static System.Action Event = () => { };

    private Image image;

    protected void Awake()
    {
        this.image = this.GetComponent<Image>();
        GetPuzzleColor.Event += this.Get;
    }

    protected void OnDestroy()
    {
        GetPuzzleColor.Event -= this.Get;
    }

    private void Get()
    {
        this.image.color = Letter.Color;
    }
}
