using UnityEngine;
using UnityEngine.UI;

public class PlayerWinsText : MonoBehaviour
{
    Text Text;
    GameManager GameManager;

    public Color[] Colors;

    // Start is called before the first frame update
    void Start()
    {
        GameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Copies every frame so the text follows WinnerText once the game ends.
        Text.text = GameManager.WinnerText;
    }
}
