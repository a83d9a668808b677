/*
 * Drives the on-screen cursor. Start creates one DescriptionSelectable for each entry of
 * GameData.Selectables and one DescriptionItem for each entry of GameData.Items. Each goes on a
 * new GameObject, initialized with this object, the object cursor sprite and a font from
 * Resources; entries added later get no description. Update moves the cursor to GameData.PosCursor
 * and colors it white with no selectable in view, green when an action is possible, and red
 * otherwise.
 */
using AK.Wwise;
using Data;
using Objects;
using Puzzle;
using Spaceship.Lights.Scripts;
using Spaceship.Props;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    private GameData _gameData;
    private PlayerController _playerController;

    public Image cursor;
    public Sprite objectCursor;
    public Image underCursorImage;
    public Text subtitlesText;

    private void Start()
    {
        _gameData = Toolbox.Instance.Get<GameData>();
        _playerController = FindObjectOfType<PlayerController>();

        var androgyneFont = Resources.Load<Font>("Fonts/MantiSans");

        for (int i = 0; i < _gameData.Selectables.Count; ++i)
        {
            var newHighlight = new GameObject().AddComponent<DescriptionSelectable>(); 
            newHighlight.Init(gameObject, _gameData.Selectables[i], objectCursor, androgyneFont);
        }
        for (int i = 0; i < _gameData.Items.Count; ++i)
        {
            var newHighlight = new GameObject().AddComponent<DescriptionItem>();
            newHighlight.Init(gameObject, _gameData.Items[i], objectCursor, androgyneFont);
        }

        cursor.enabled = true;
    }

    private void Update()
    {
        cursor.transform.localPosition = _gameData.PosCursor;
        cursor.color = _playerController.seeSelectable ? ( _playerController.seeActionPossible ? Color.green : Color.red ) : Color.white;
    }
}
