/*
 * Rewrites HTML from rich text into simpler markup. An inline "color" style becomes a font tag,
 * with rgb() values turned into hex. List items become lines that start with a tab, and in
 * unordered lists the tab follows a bullet. Every element node is visited once, in document order,
 * from a list taken before any change.
 */
using HtmlAgilityPack;
using System;
using System.Linq;

namespace com.pelnedex.crm.utils
{
	public static class HtmlUtils
	{
		public static string RichHtmlParser(string Html)
		{
			var doc = new HtmlDocument();
			doc.LoadHtml(Html);
			// The list is built before the loop, so the tree can be rewritten through InnerHtml
			// while the loop runs.
			doc.DocumentNode.Descendants().Where(html => html.Name != "#text").ToList().ForEach(item =>
			{
				if (item.Attributes.Where(x => x.Name == "style").Any())
				{
					foreach (string itemStyle in item.Attributes.Where(x => x.Name == "style").FirstOrDefault().Value.Split(";"))
					{
						if (itemStyle.Split(':')[0].Trim() == "color")
						{
							// A declaration such as "color: rgb(255, 0, 0)" becomes three numbers
							// and then "#FF0000". Declarations of other properties, such as
							// background-color, are skipped. Other color values are used as given.
							string colorValue = itemStyle.Substring(itemStyle.IndexOf(':') + 1).Trim();
							string colorHEX = colorValue;
							if (colorValue.StartsWith("rgb("))
							{
								string[] colorText = colorValue.Replace("rgb(", string.Empty).Replace(")", string.Empty).Split(",");
								// Example: "rgb(255, 0, 0)" splits into "255", " 0", " 0".
								// Convert.ToInt32 accepts the leading spaces, giving "#FF0000".
								colorHEX = $"#{Convert.ToInt32(colorText[0]):X2}{Convert.ToInt32(colorText[1]):X2}{Convert.ToInt32(colorText[2]):X2}";
							}

							item.InnerHtml = "<font color='" + colorHEX + "'>" + item.InnerHtml + "</font>";
							// This drops every attribute, style included, so the color now lives
							// only in the font tag.
							item.Attributes.RemoveAll();
						}
					}
				}

				if (item.Name == "ol" || item.Name == "ul")
				{
					// The li attributes are removed so that the literal "<li>" replacement below
					// matches each item.
					item.ChildNodes.ToList().ForEach(li => { if (li.Name == "li") { li.Attributes.RemoveAll(); } });
					item.InnerHtml = item.InnerHtml
								.Replace("<li>", $"\n{(item.Name == "ul" ? "•\t" : "\t")}")
								.Replace("</li>", string.Empty);
				}
			});

			// Whatever list tags remain are replaced, so each list starts on a new line.
			return doc.DocumentNode.InnerHtml
				.Replace("<ol>", "\n")
				.Replace("</ol>", string.Empty)
				.Replace("<ul>", "\n")
				.Replace("</ul>", string.Empty)
				;
		}
	}
}
