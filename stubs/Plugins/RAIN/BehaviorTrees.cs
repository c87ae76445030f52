// Stand-in for RAIN AI's RAIN.BehaviorTrees (BTAsset, BTAssetBinding): a tree read from a text file under Resources/ naming the game's RAINAction classes in sequence/selector nodes.
using System;
using System.Collections.Generic;
using System.Reflection;
using RAIN.Action;
using RAIN.Core;
using RAIN.Representation;
using UnityEngine;

namespace RAIN.BehaviorTrees
{
	// The file: one node a line, children indented under their parent; '#' starts a comment.
	//   sequence                 runs its children in order, fails on the first failure
	//   selector                 runs its children in order, succeeds on the first success
	//   action <Class> [Field=Expression ...]   the game's RAINAction class, its Expression fields set
	public class BTAsset
	{
		/// <summary>
		/// RAIN's BTAsset is a ScriptableObject; here it is a plain class loaded by Resources path.
		/// </summary>
		public BTAsset(string resourcePath)
		{
			ResourcePath = resourcePath;
		}

		public string ResourcePath { get; private set; }

		public string TreeText;

		string ReadText()
		{
			if (!string.IsNullOrEmpty(TreeText)) return TreeText;
			TextAsset asset = Resources.Load<TextAsset>(ResourcePath);
			return asset != null ? asset.text : null;
		}

		// a fresh set of nodes and actions for one AI
		internal BTNode Build()
		{
			string text = ReadText();
			if (string.IsNullOrEmpty(text)) return null;

			BTNode root = null;
			List<KeyValuePair<int, BTComposite>> parents = new List<KeyValuePair<int, BTComposite>>();
			string[] lines = text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				int hash = line.IndexOf('#');
				if (hash >= 0) line = line.Substring(0, hash);
				if (line.Trim().Length == 0) continue;

				int indent = line.Length - line.TrimStart().Length;
				string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				BTNode node = BuildNode(words);

				while (parents.Count > 0 && parents[parents.Count - 1].Key >= indent) parents.RemoveAt(parents.Count - 1);
				if (parents.Count > 0) parents[parents.Count - 1].Value.Children.Add(node);
				else if (root == null) root = node;

				BTComposite composite = node as BTComposite;
				if (composite != null) parents.Add(new KeyValuePair<int, BTComposite>(indent, composite));
			}
			return root;
		}

		static BTNode BuildNode(string[] words)
		{
			switch (words[0])
			{
				case "sequence":
					return new BTComposite(false);
				case "selector":
					return new BTComposite(true);
				case "action":
					break;
				default:
					throw new FormatException("Unknown behaviour tree node: " + words[0]);
			}

			Type type = typeof(BTAsset).Assembly.GetType(words[1]);
			if (type == null || !typeof(RAINAction).IsAssignableFrom(type))
				throw new FormatException("Unknown RAINAction class: " + words[1]);
			RAINAction action = (RAINAction)Activator.CreateInstance(type);

			for (int i = 2; i < words.Length; i++)
			{
				int eq = words[i].IndexOf('=');
				FieldInfo field = eq > 0 ? type.GetField(words[i].Substring(0, eq), BindingFlags.Instance | BindingFlags.Public) : null;
				if (field == null || field.FieldType != typeof(Expression))
					throw new FormatException("Unknown parameter of " + words[1] + ": " + words[i]);
				Expression expression = new Expression();
				expression.ExpressionAsEntered = words[i].Substring(eq + 1);
				field.SetValue(action, expression);
			}
			return new BTActionNode(action);
		}
	}

	public class BTAssetBinding
	{
	}

	internal abstract class BTNode
	{
		public abstract RAINAction.ActionResult Run(AI ai);
	}

	internal class BTComposite : BTNode
	{
		readonly bool mIsSelector;
		int mCurrent;

		public readonly List<BTNode> Children = new List<BTNode>();

		public BTComposite(bool isSelector)
		{
			mIsSelector = isSelector;
		}

		public override RAINAction.ActionResult Run(AI ai)
		{
			// a selector stops on the first success, a sequence on the first failure
			RAINAction.ActionResult stopOn = mIsSelector ? RAINAction.ActionResult.SUCCESS : RAINAction.ActionResult.FAILURE;
			while (mCurrent < Children.Count)
			{
				RAINAction.ActionResult result = Children[mCurrent].Run(ai);
				if (result == RAINAction.ActionResult.RUNNING) return result;
				if (result == stopOn)
				{
					mCurrent = 0;
					return result;
				}
				mCurrent++;
			}
			mCurrent = 0;
			return mIsSelector ? RAINAction.ActionResult.FAILURE : RAINAction.ActionResult.SUCCESS;
		}
	}

	internal class BTActionNode : BTNode
	{
		readonly RAINAction mAction;
		bool mStarted;

		public BTActionNode(RAINAction action)
		{
			mAction = action;
		}

		public override RAINAction.ActionResult Run(AI ai)
		{
			if (!mStarted)
			{
				mAction.Start(ai);
				mStarted = true;
			}
			RAINAction.ActionResult result = mAction.Execute(ai);
			if (result == RAINAction.ActionResult.RUNNING) return result;

			mAction.Stop(ai);
			mStarted = false;
			return result == RAINAction.ActionResult.SUCCESS ? result : RAINAction.ActionResult.FAILURE;
		}
	}
}
