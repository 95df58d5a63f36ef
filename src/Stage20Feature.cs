/*
 * Declares the stage feature type, adding nothing to StageFeatureScript.
 */
using UnityEngine;

public class Stage20Feature : StageFeatureScript
{
}
