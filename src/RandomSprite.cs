using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RandomSprite.cs 
/// 
/// Randomly picks an sprite from an array of sprites and displays it on the attached UI Image. 
/// </summary>
public class RandomSprite : MonoBehaviour
{
    public Sprite[] Sprites;

    private int lastSprite;
    private Image image;

    // Use this for initialization
    protected void Awake()
    {
        this.image = GetComponent<Image>();
        this.lastSprite = Random.Range(0, Sprites.Length);
    }

    protected void OnEnable()
    {
        // Adding 1 to Length-1 and wrapping means the same sprite never shows twice in a row
        // when there are at least two sprites; with exactly one sprite, Random.Range(1, 1) returns
        // 1 and the same sprite shows again.
        this.lastSprite += Random.Range(1, Sprites.Length);
        this.lastSprite %= Sprites.Length;

        this.image.sprite = this.Sprites[this.lastSprite];
        this.image.SetNativeSize();
    }
}
