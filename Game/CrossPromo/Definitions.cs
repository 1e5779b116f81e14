/*
 * Shared enums for store platform and display state, and delegate types for focus requests that
 * take a callback.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace CrossPromo
{
    /// <summary>
    /// undef is explicitly zero, so a default-initialized PlatformID field reads as undef.
    /// </summary>
    public enum PlatformID{undef = 0, ios, google, amazon, opera, samsung, windows, windowsPhone};

    public enum State{hide, start, full};

    public delegate void StandardDelegate();
    public delegate void RequestFocusDelegate(StandardDelegate _callback);
    public delegate void ReleaseFocusDelegate();
}
