namespace Prism.UI;

/// <summary>
/// Plain tag soup, no Blazor component machinery: element names map to render nodes created by the
/// renderer, attributes to panel fields via SetProperty, text between tags to text nodes, and
/// <c>&lt;style&gt;</c> sections to raw stylesheet text.
/// </summary>
internal static class MarkupParser
{
	// HTML void elements never take children; other elements take children unless self-closed.
	private static readonly HashSet<string> s_voidElements = new(StringComparer.OrdinalIgnoreCase)
	{
		"br", "img", "image", "input", "hr", "meta", "link", "area", "base", "col",
		"embed", "source", "track", "wbr",
	};

	/// <summary>Apply markup under <paramref name="parent"/>; every element keeps its source position.</summary>
	public static void Parse(string markup, RenderNode parent, UiRenderer renderer)
	{
		// The stack always keeps the parent at its base; closing tags never pop past it.
		Stack<RenderNode> stack = new();
		stack.Push(parent);
		int i = 0;
		int textStart = 0;

		void FlushText(int end)
		{
			if (end <= textStart)
				return;
			string text = markup.Substring(textStart, end - textStart);
			RenderNode top = stack.Peek();
			if (top.Kind == RenderNodeKind.Style)
			{ // a stylesheet section: raw text, entities not decoded (CSS owns them)
				top.Text += text;
				return;
			}
			string decoded = System.Net.WebUtility.HtmlDecode(text);
			// Whitespace-only text is dropped, but a non-breaking space (such as a decoded &nbsp;)
			// is kept as content.
			if (string.IsNullOrWhiteSpace(decoded) && !decoded.Contains('\u00A0'))
				return; // indentation between tags is not content
			top.Insert(top.Children.Count, new RenderNode(RenderNodeKind.Text) { Text = decoded });
			renderer.MarkDirtyNode(top);
		}

		while (i < markup.Length)
		{
			if (markup[i] != '<')
			{
				i++;
				continue;
			}
			// Inside a style element only "</style" ends the raw text; any other "<" is kept as
			// CSS.
			if (stack.Peek().Kind == RenderNodeKind.Style && !markup.AsSpan(i).StartsWith("</style", StringComparison.OrdinalIgnoreCase))
			{ // inside a stylesheet, `<` is CSS content
				i++;
				continue;
			}
			FlushText(i);
			if (markup.AsSpan(i).StartsWith("<!--"))
			{
				int end = markup.IndexOf("-->", i + 4, StringComparison.Ordinal);
				// An unterminated comment consumes the rest of the markup.
				i = end < 0 ? markup.Length : end + 3;
				textStart = i;
			}
			else if (i + 1 < markup.Length && markup[i + 1] == '/')
			{
				int gt = markup.IndexOf('>', i);
				string close = markup[(i + 2)..(gt < 0 ? markup.Length : gt)].Trim();
				i = gt < 0 ? markup.Length : gt + 1;
				textStart = i;
				// Searches open elements top-down for a matching tag and closes every element
				// above it; an unmatched closing tag is ignored.
				foreach (RenderNode ancestor in stack)
				{
					if (ancestor == parent)
						break;
					if (string.Equals(ancestor.Tag, close, StringComparison.OrdinalIgnoreCase))
					{
						while (stack.Peek() != ancestor)
							stack.Pop();
						stack.Pop();
						if (ancestor.Kind == RenderNodeKind.Style)
							renderer.MarkDirtyNode(ancestor.Parent);
						break;
					}
				}
			}
			else
			{
				int nameEnd = i + 1;
				while (nameEnd < markup.Length && !char.IsWhiteSpace(markup[nameEnd]) && markup[nameEnd] != '>' && markup[nameEnd] != '/')
					nameEnd++;
				string tag = markup[(i + 1)..nameEnd];
				List<(string, string)> attributes = new();
				bool selfClosing = false;
				int j = nameEnd;
				while (j < markup.Length)
				{
					while (j < markup.Length && char.IsWhiteSpace(markup[j]))
						j++;
					if (j >= markup.Length)
						break;
					if (markup[j] == '>')
					{
						j++;
						break;
					}
					if (markup[j] == '/')
					{
						selfClosing = true;
						j++;
						continue;
					}
					int nameStart = j;
					while (j < markup.Length && !char.IsWhiteSpace(markup[j]) && markup[j] != '/' && markup[j] != '=' && markup[j] != '>')
						j++;
					string attrName = markup[nameStart..j];
					string attrValue = null;
					if (j < markup.Length && markup[j] == '=')
					{
						j++;
						if (j < markup.Length && (markup[j] == '"' || markup[j] == '\''))
						{
							char quote = markup[j];
							int quoteEnd = markup.IndexOf(quote, j + 1);
							if (quoteEnd < 0)
								quoteEnd = markup.Length;
							attrValue = System.Net.WebUtility.HtmlDecode(markup[(j + 1)..quoteEnd]);
							// An unterminated quote takes the rest of the markup as the value.
							j = Math.Min(markup.Length, quoteEnd + 1);
						}
						else
						{
							int valueStart = j;
							while (j < markup.Length && !char.IsWhiteSpace(markup[j]) && markup[j] != '>')
								j++;
							attrValue = System.Net.WebUtility.HtmlDecode(markup[valueStart..j]);
						}
					}
					if (attrName.Length > 0)
						attributes.Add((attrName, attrValue ?? ""));
				}

				i = j;
				textStart = i;
				RenderNode parentNode = stack.Peek();
				RenderNode node = renderer.CreateElementNode(parentNode, tag, null);
				node.Tag = tag;
				parentNode.Insert(parentNode.Children.Count, node);
				renderer.MarkDirtyNode(parentNode);
				if (node.Kind == RenderNodeKind.Element)
					renderer.MarkDirtyNode(node);
				if (node.Panel != null)
				{
					foreach ((string name, string value) in attributes)
						node.Panel.SetProperty(name, value);
				}
				// Void and self-closed elements never become the parent of following content.
				if (!selfClosing && !s_voidElements.Contains(tag))
					stack.Push(node);
			}
		}
		FlushText(markup.Length);
	}
}
