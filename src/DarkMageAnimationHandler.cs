/*
 * Subclass of AnimationHandler that adds no members of its own.
 */
using UnityEngine;

public class DarkMageAnimationHandler : AnimationHandler {

}
