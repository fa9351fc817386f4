using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Diagnostics;

using Debug = UnityEngine.Debug;
using BraroTor;
using BraroTor.Networking;

/// <summary>
/// Input handler. Maps player inputs to outputs significantly indiendent of the actual game logic
/// </summary>
public class LocalInput : MonoBehaviour
{
    /// <summary>
    /// State of the input
    /// </summary>
    public enum ButtonState
    {
        /// <summary>
        /// Explicit values are kept; nothing shown relies on them.
        /// </summary>
        Down = 10,
        Up = -10,
    }

    /// <summary>
    /// Last update mouse position
    /// </summary>
    private Vector2 m_lastPos = new Vector2();
    /// <summary>
    /// Last updated input state
    /// </summary>
    private BraroTor.Networking.NetworkAxis[] m_lastAxis = new BraroTor.Networking.NetworkAxis[0];

    /// <summary>
    /// Whether to ignore all input we receive, and always return 0.0f; used when game starts, to
    /// prevent buffered down Start key from filtering into in-game buttons
    /// </summary>
    private static bool m_ignoreInput = false;

	void Start () 
    {
        IgnoreInput = false;
        // Samples input every 0.04 seconds (25 times a second) after a 0.1 second delay,
        // independent of frame rate.
        InvokeRepeating("UpdateInput", 0.1f, 0.04f);
	}

    /// <summary>
    /// Get last updated mouse position.
    /// </summary>
    public Vector2 MousePostion
    {
        get
        {
            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            return point;
        }
    }

    /// <summary>
    /// Check of the input states are out of date compared to the game logic
    /// </summary>
    public bool IsInputOutOfSync
    {
        get
        {
            // Compares with m_lastAxis, the input last sent.
            BraroTor.Networking.NetworkAxis[] curInput = GetAxisState();
            if (curInput.Length != m_lastAxis.Length)
                return true;
            for (int i = 0; i < curInput.Length; ++i)
            {
                // Order-sensitive comparison; it holds because GetAxisState always walks AxisCode
                // in enum order.
                if (curInput[i].Axis != m_lastAxis[i].Axis || curInput[i].AxisValue != m_lastAxis[i].AxisValue)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Get axis by enum
    /// </summary>
    /// <param name="code">AxisCode of the requested axis</param>
    public static BraroTor.Networking.NetworkAxis GetAxis(AxisCode code)
    {
        float ret = 0.0f;
        // Returns a zero axis rather than skipping, so the code is still reported with value 0.
        if (IgnoreInput)
            return new BraroTor.Networking.NetworkAxis((short)code, 0.0f);

        switch (code)
        {
            case AxisCode.Action0:
                ret = Input.GetAxis("Action0");
                break;
            case AxisCode.Action1:
                ret = Input.GetAxis("Action1");
                break;
            case AxisCode.Action2:
                ret = Input.GetAxis("Action2");
                break;
            case AxisCode.Action3:
                ret = Input.GetAxis("Action3");
                break;
            case AxisCode.Horizontal0:
                ret = Input.GetAxis("Horizontal");
                break;
            case AxisCode.Vertical0:
                ret = Input.GetAxis("Vertical");
                break;
            case AxisCode.Submit:
                ret = Input.GetAxis("Submit");
                break;
            case AxisCode.Cancel:
                ret = Input.GetAxis("Cancel");
                break;
            case AxisCode.Mlook:
                ret = Input.GetAxis("Mlook");
                break;
            case AxisCode.ToggleMlook:
                ret = Input.GetAxis("ToggleMlook");
                break;
            // AxisCode values without an input name report 0 and are dropped by GetAxisState.
            default:
                break;
        }

        return new BraroTor.Networking.NetworkAxis((short)code, ret);
    }

    /// <summary>
    /// Get button by enum
    /// </summary>
    /// <param name="button">AxisCode of the requested button</param>
    public static BraroTor.Networking.NetworkAxis GetButton(AxisCode button)
    {
        return GetAxis(button);
    }

    /// <summary>
    /// Gets or sets whether to ignore all input (always return 0.0f )
    /// </summary>
    public static bool IgnoreInput
    {
        get
        {
            return m_ignoreInput;
        }

        set
        {
            m_ignoreInput = value;
        }
    }

    /// <summary>
    /// Get the current input state
    /// </summary>
    public BraroTor.Networking.NetworkAxis[] GetAxisState()
    {
        List<BraroTor.Networking.NetworkAxis> axis = new List<BraroTor.Networking.NetworkAxis>();

        foreach (AxisCode code in Enum.GetValues(typeof(AxisCode)))
        {
            BraroTor.Networking.NetworkAxis ax = GetAxis(code);
            // Only non-zero axes are sent; a missing axis means released, so an empty array is a
            // valid "no input" state.
            if (ax.AxisValue != 0.0f)
            {
                axis.Add(ax);
            }
        }
        return axis.ToArray();
    }

    private void UpdateInput()
    {
        if (BraroTor.Networking.NetworkLoop.IsRunning)
        {
            // The server reads client input from packets, so only clients schedule input.
            if (!BraroTor.Networking.NetworkObject.IsServer) // no mouse position or changing input necessary on server
            {
                NetworkInput nInput = new NetworkInput();
                nInput.MousePosition = MousePostion;
                nInput.Axis = GetAxisState();
                m_lastAxis = nInput.Axis;
                NetworkLoop.SchedulePacket(nInput);
                m_lastPos = MousePostion;
            }
        }
    }

    private void UpdateMouse()
    {
    }
}
