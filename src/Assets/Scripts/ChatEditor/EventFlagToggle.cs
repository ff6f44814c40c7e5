/*
 * Ties one UI toggle to one EventFlags.Flags value in CurrentTable.EventFlags. On every file
 * selection, the toggle is reset from the table's flag array. Each change of the toggle adds the
 * flag to that array or removes it.
 */
using System.Linq;
using Assets.PrototypingKit.Patterns;
using Chat;
using UnityEngine;
using UnityEngine.UI;

public class EventFlagToggle : MonoBehaviour
{

    public EventFlags.Flags IsFlag;
    private Toggle _toggle;

    public void Awake()
    {
        _toggle = gameObject.GetComponent<Toggle>();
    }

    public void Start()
    {
        Singleton<ChatEditor>.Instance.FileSelectEvent.AddListener(SetValue);
        _toggle.onValueChanged.AddListener(OnValueChangeEvent);
        _toggle.isOn = false;
    }

    public void Setup(EventFlags.Flags forEvent)
    {
        // Toggles preset to ShowEndScreen or SendMessage keep their flag. All others take
        // forEvent, and the label shows the flag name.
        if (IsFlag != EventFlags.Flags.ShowEndScreen && IsFlag != EventFlags.Flags.SendMessage)
        {
            IsFlag = forEvent;
        }
        GetComponentInChildren<Text>().text = IsFlag.ToString();
    }

    /// <summary>
    /// Assigning isOn raises onValueChanged, which runs OnValueChangeEvent. Clearing the toggle may
    /// therefore remove the flag and checking it re-append it at the end of the array. The loop
    /// reads the array captured before that, so the match still holds.
    /// </summary>
    private void SetValue()
    {
        var flags = Singleton<ChatEditor>.Instance.CurrentTable.EventFlags;
        _toggle.isOn = false;
        if (flags == null)
        {
            return;
        }
        flags.ToList().ForEach(flag =>
        {
            if (flag == (int)IsFlag)
            {
                _toggle.isOn = true;
            }
        });
    }

    public void OnMouseDown()
    {
        
    }

    /// <summary>
    /// A table whose EventFlags is null never gains flags here. Adding skips duplicates, and
    /// clearing removes every copy of the value.
    /// </summary>
    private void OnValueChangeEvent(bool value)
    {
        if (Singleton<ChatEditor>.Instance.CurrentTable.EventFlags == null)
        {
            return;
        }

        var set = Singleton<ChatEditor>.Instance.CurrentTable.EventFlags.ToList();
        if (_toggle.isOn)
        {
            if (!set.Contains((int) IsFlag))
            {
                set.Add((int) IsFlag);
            }
        }
        else
        {
            set.RemoveAll(e => e == (int)IsFlag);
        }

        Singleton<ChatEditor>.Instance.CurrentTable.EventFlags = set.ToArray();
    }

}
