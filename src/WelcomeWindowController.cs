/*
 * Adds nothing to WindowController, so this window only slides in and out like any other.
 */
using UnityEngine;

public class WelcomeWindowController : WindowController
{
}
