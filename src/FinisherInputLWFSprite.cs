/*
 * Plain LWFSprite subtype with no members of its own.
 */
using UnityEngine;

public class FinisherInputLWFSprite : LWFSprite
{

}
