/*
 * Shows the label each frame only while the player's current observable exists and is an Item.
 */
using Data;
using Spaceship.Props;
using UnityEngine;
using UnityEngine.UI;
using Item = Spaceship.Props.Item;

public class ObservedItemUI : MonoBehaviour
{
    public Text label;
    
    PlayerData _playerData;
    
    
    void Start()
    {
        _playerData = Toolbox.Instance.Get<PlayerData>();
    }
    
    void Update()
    {
        Observable currentObservable = _playerData.CurrentObservable;
        
        // The first operand uses Unity's object check, which also fails for destroyed objects.
        label.enabled = currentObservable && currentObservable is Item;
    }
}
