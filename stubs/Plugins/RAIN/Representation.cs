// Stand-in for RAIN AI's RAIN.Representation.Expression: an action parameter, either a quoted string, a literal (number, true/false, enum name) or a memory variable name.
using RAIN.Memory;

namespace RAIN.Representation
{
	public class Expression
	{
		public string ExpressionAsEntered = string.Empty;

		public bool IsValid
		{
			get { return !string.IsNullOrEmpty(Text); }
		}

		public bool IsVariable
		{
			get
			{
				string text = Text;
				if (string.IsNullOrEmpty(text) || text == "true" || text == "false") return false;
				if (!(char.IsLetter(text[0]) || text[0] == '_')) return false;
				for (int i = 1; i < text.Length; i++)
				{
					if (!(char.IsLetterOrDigit(text[i]) || text[i] == '_')) return false;
				}
				return true;
			}
		}

		public string VariableName
		{
			get { return IsVariable ? Text : null; }
		}

		string Text
		{
			get { return ExpressionAsEntered == null ? null : ExpressionAsEntered.Trim(); }
		}

		public T Evaluate<T>(float deltaTime, RAINMemory memory)
		{
			string text = Text;
			if (string.IsNullOrEmpty(text)) return default(T);
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
				return BasicMemory.Convert<T>(text.Substring(1, text.Length - 2));
			if (text == "true" || text == "false")
				return BasicMemory.Convert<T>(text == "true");
			// a variable the memory holds, else a literal (a number or an enum name)
			if (IsVariable && memory != null && memory.GetItem<object>(text) != null)
				return memory.GetItem<T>(text);
			return BasicMemory.Convert<T>(text);
		}
	}
}
