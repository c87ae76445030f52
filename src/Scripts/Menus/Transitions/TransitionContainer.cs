/*
 * Maps each Transitions value to one shared ITransition built in the static constructor.
 * GetTransition resolves enum values through that map and falls back to a dummy transition with an
 * error log. Because the instances are shared, every request for the same kind gets the same
 * object, along with its menus and IsAnimationOver state. The typed static fields hold separate
 * instances from the dictionary entries.
 */
using System.Collections.Generic;

public static class TransitionContainer
{
	public enum Transitions
	{
		Dummy,
		Horizontal,
		InvertedHorizontal,
		Vertical,
		Alpha,
		ScreenFade
	}
	
	public static Dictionary< Transitions, ITransition > TransitionsDictionary;
	/// <summary>
	/// This runs on first access. The horizontal transitions' constructors read
	/// MenuManager.CurveContainer, so MenuManager must already be loaded.
	/// </summary>
	static TransitionContainer()
	{
		Dictionary< Transitions, ITransition > transitionsDico = new Dictionary<Transitions, ITransition>();
		transitionsDico.Add( Transitions.Dummy, new DummyTransition() );
		transitionsDico.Add( Transitions.Horizontal, new TweenHorizontalTransition() );
		transitionsDico.Add( Transitions.InvertedHorizontal, new TweenInvertedHorizontalTransition() );
		transitionsDico.Add( Transitions.Vertical, new TweenVerticalTransition() );
		transitionsDico.Add( Transitions.Alpha, new TweenAlphaTransition() );
		transitionsDico.Add( Transitions.ScreenFade, new ScreenFadeTransition() );
		TransitionsDictionary = transitionsDico;

		DummyTransition = new DummyTransition();
		HorizontalTransition = new TweenHorizontalTransition();
		InvertedHorizontalTransition = new TweenInvertedHorizontalTransition();
		VerticalTransition = new TweenVerticalTransition();
		AlphaTransition = new TweenAlphaTransition();
	}

	public static DummyTransition DummyTransition;
	public static TweenHorizontalTransition HorizontalTransition;
	public static TweenInvertedHorizontalTransition InvertedHorizontalTransition;
	public static TweenVerticalTransition VerticalTransition;
	public static TweenAlphaTransition AlphaTransition;

	public static ITransition GetTransition( TransitionContainer.Transitions transition )
	{
		ITransition transitionTemp = DummyTransition;
		
		// Every enum value is added above, so the else branch is reached only for integers cast
		// outside the enum.
		if ( TransitionsDictionary.ContainsKey( transition ) )
		{
			transitionTemp = TransitionsDictionary[ transition ];
		}
		else
		{
			UnityEngine.Debug.LogError("Couldn't find transition of type : " + transition.ToString() );
		}

		return transitionTemp;
	}
}
