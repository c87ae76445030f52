/*
 * Keeps a list of live values picked from other objects by a property expression and draws each
 * one as an editable row in a debug panel. Callers register a value through AddDebugValue, which
 * wraps the expression in a DebugPointer and adds it to the watcher that DebugMenu owns. Each
 * OnDisplay first drops pointers that are no longer alive. It then sends every remaining pointer,
 * by its value type, to the int, float or bool drawer, which reads the value and writes changes
 * back through the pointer. A single-finger drag in Update moves the scroll position.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;

public class DebugValuesWatcher : ADebugWatcher
{
    public class DebugPointerDisplayer
    {
        public DebugPointer Pointer;
        public string Name = string.Empty;
        public float Step = 1;
    }

    private const float ValueNameWidth = 60;
    private const float ButtonWidth = 30;
    private const float ButtonHeight = 30;

    private delegate void DisplayFunc(DebugPointerDisplayer displayer);

    /// <summary>
    /// Maps a value type to its drawer; a pointer whose type is not a key here gets no row at all.
    /// </summary>
    private static readonly Dictionary<Type, DisplayFunc> PairTypeDisplayFunc = new Dictionary<Type, DisplayFunc>()
    {
        {typeof(int), DisplayInt},
        {typeof(bool), DisplayBool},
        {typeof(float), DisplayFloat},
    };

    private List<DebugPointerDisplayer> DebugPointers = new List<DebugPointerDisplayer>();

	private Vector2 scrollPos = Vector2.zero;

    public DebugValuesWatcher()
    {
    }

    /// <summary>
    /// Does nothing in non-debug builds or when DebugMenu has no values watcher, so calls can stay
    /// in release code. There is no duplicate check, so registering the same property twice gives
    /// two rows.
    /// </summary>
    public static void AddDebugValue<TParent, TType>(object parentInstance, Expression<Func<TParent, TType>> propertyExpression, float step)
        where TType : struct
    {
		if (!Debug.isDebugBuild)
			return;
        DebugValuesWatcher watcher = DebugMenu.Instance.ValuesWatcher;
        if (watcher == null)
            return;
        DebugPointerDisplayer displayer = CreateDebugPointerDisplayer(parentInstance, propertyExpression, step);
        if(displayer != null)
            watcher.DebugPointers.Add(displayer);
    }

    /// <summary>
    /// Returns null in non-debug builds, which AddDebugValue skips. The Name field is left empty,
    /// and rows are labelled from the pointer's ValueName instead.
    /// </summary>
    public static DebugPointerDisplayer CreateDebugPointerDisplayer<TParent, TType>(object parentInstance, Expression<Func<TParent, TType>> propertyExpression, float step) where TType : struct
    {
        if (!Debug.isDebugBuild)
            return null;

        DebugPointerDisplayer displayer = new DebugPointerDisplayer();

        DebugPointer pointer = new DebugPointer();
        pointer.InitValue(parentInstance, propertyExpression);

        displayer.Pointer = pointer;
        displayer.Step = step;

        return displayer;
    }

	public override void OnDisplay()
	{
		GUILayout.BeginVertical( "Box" );
        GUILayout.Label("Debug values Watcher", DebugMenu.Instance.TitleStyle);
		scrollPos = GUILayout.BeginScrollView(scrollPos);
        // Dead pointers are pruned before the loop, so a drawer never reads a pointer that reports
        // it is not alive.
        DebugPointers.RemoveAll(x => !x.Pointer.IsAlive);
        foreach (DebugPointerDisplayer pointer in DebugPointers)
        {
            DisplayPointer(pointer);
        }
		GUILayout.EndScrollView();
        GUILayout.EndVertical();
    }

    public override void Update()
    {
        // Only a one-finger move scrolls; with two or more touches the offset is left alone.
        if (Input.touchCount == 1)
        {
            Touch input = Input.touches[0];

            if (input.phase == TouchPhase.Moved)
            {
                this.scrollPos.y += input.deltaPosition.y;
            }
        }
    }

    static void DisplayInt(DebugPointerDisplayer pointerDisplayer)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(pointerDisplayer.Pointer.ValueName + " : ");
        GUILayout.Label(((int)pointerDisplayer.Pointer.Value).ToString());
        if (GUILayout.Button("-", GUILayout.MinWidth(ButtonWidth), GUILayout.MaxWidth(ButtonWidth), GUILayout.MinHeight(ButtonHeight), GUILayout.MaxHeight(ButtonHeight)))
        {
            // The step is cast to int, so a fractional step is truncated: Step 2.7 moves the value
            // by 2, and Step 0.5 moves it by 0.
            pointerDisplayer.Pointer.Value = (int)pointerDisplayer.Pointer.Value - (int)pointerDisplayer.Step;
        }
        if (GUILayout.Button("+", GUILayout.MinWidth(ButtonWidth), GUILayout.MaxWidth(ButtonWidth), GUILayout.MinHeight(ButtonHeight), GUILayout.MaxHeight(ButtonHeight)))
        {
            pointerDisplayer.Pointer.Value = (int)pointerDisplayer.Pointer.Value + (int)pointerDisplayer.Step;
        }
        GUILayout.EndHorizontal();
    }
    static void DisplayFloat(DebugPointerDisplayer pointerDisplayer)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(pointerDisplayer.Pointer.ValueName + " : ");
        // N1 shows one decimal, so 1.26 is shown as 1.3 while the stored value keeps its full
        // precision.
        GUILayout.Label(((float)pointerDisplayer.Pointer.Value).ToString("N1"));
        if (GUILayout.Button("-", GUILayout.MinWidth(ButtonWidth), GUILayout.MaxWidth(ButtonWidth), GUILayout.MinHeight(ButtonHeight), GUILayout.MaxHeight(ButtonHeight)))
        {
            pointerDisplayer.Pointer.Value = (float)pointerDisplayer.Pointer.Value - pointerDisplayer.Step;
        }
        if (GUILayout.Button("+", GUILayout.MinWidth(ButtonWidth), GUILayout.MaxWidth(ButtonWidth), GUILayout.MinHeight(ButtonHeight), GUILayout.MaxHeight(ButtonHeight)))
        {
            pointerDisplayer.Pointer.Value = (float)pointerDisplayer.Pointer.Value + pointerDisplayer.Step;
        }
        GUILayout.EndHorizontal();
    }
    static void DisplayBool(DebugPointerDisplayer pointerDisplayer)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(pointerDisplayer.Pointer.ValueName + " : "); 
        // Toggle returns the current state on every pass, so the value is written back each time
        // the row is drawn, not only on a click.
        pointerDisplayer.Pointer.Value = GUILayout.Toggle((bool)pointerDisplayer.Pointer.Value, pointerDisplayer.Pointer.Value.ToString());
        GUILayout.EndHorizontal();
    }

    static void DisplayPointer(DebugPointerDisplayer pointerDisplayer)
    {
        Type valueType = pointerDisplayer.Pointer.ValueType;
        
        if (PairTypeDisplayFunc.ContainsKey(valueType))
        {
            PairTypeDisplayFunc[valueType](pointerDisplayer);
        }
    }
}
