/*
 * Shared speed constants for UI animation, plus a parameterless delegate type for selectable
 * actions.
 */
using UnityEngine.Events;

public delegate void SelectableFunction();

public static class UIParameter
{

    public const float scaleDescriptionSpeed = 5;
    public const float sizeNameSpeed = 50;

    public const float colorTextFunctionSpeed = 3;

    public const float speedTextPc = 10;
    
}
