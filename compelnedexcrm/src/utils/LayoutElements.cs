/*
 * Collects the input views of a screen by flattening its view tree and pairing each input with a
 * label found by its position in that flat list. GetAllChildren does the walking; ItensMenu
 * filters by exact runtime type name and builds the ItemForm entries. SetEnableAll reuses the same
 * walk.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.utils
{
	public class ItemForm
	{
		public long idForm { get; set; }
		public View Input { get; set; }
		public TextView Label { get; set; }

		/// <summary>
		/// The model attribute the input edits: its id name without the view-kind prefix
		/// (ovTXT_Probabilidade gives "Probabilidade"); empty for an input with no id.
		/// </summary>
		public string AttributeName
		{
			get
			{
				// View.NoId is -1, so views without an id give an empty name.
				if (Input == null || Input.Id <= 0)
					return string.Empty;
				string nome = Input.Context?.Resources?.GetResourceEntryName(Input.Id) ?? string.Empty;
				int separador = nome.IndexOf('_');
				return separador >= 0 ? nome.Substring(separador + 1) : nome;
			}
		}

		/// <summary>
		/// The input's view.
		/// </summary>
		public View View => Input;
	}

	public class ElementsLayout
	{
		/// <summary>
		/// Retorna todos os itens de uma tela.
		/// </summary>
		/// <param name="parent">Tela a ser buscada os itens.</param>
		/// <param name="incluirEditText">Ao informar true, irá incluir EditText no retorno.</param>
		/// <param name="incluirCheckBox">Ao informar true, irá incluir CheckBox no retorno.</param>
		/// <param name="incluirRadioButton">Ao informar true, irá incluir RadioButton no retorno.</param>
		public List<ItemForm> ItensMenu(ViewGroup parent, bool incluirEditText = false, bool incluirCheckBox = false, bool incluirRadioButton = false)
		{
			List<ItemForm> elementLayouts = new List<ItemForm>();
			List<View> views = new List<View>();
			try
			{
				// Types are matched by exact runtime type name. TextView, CustomFormTextView and
				// DCTextView have no case in the switch below; they are kept only as label
				// candidates. The containers that GetAllChildren repeats are filtered out here, so
				// positions count only these kinds.
				views = GetAllChildren(parent).Where(s => s != null && (s.GetType().Name == "CustomFormEditText" ||
														  s.GetType().Name == "CustomFormRoundedEditText" ||
														  s.GetType().Name == "CustomFormTextView" ||
														  s.GetType().Name == "CustomFormAutoCompleteTextView" ||
														  s.GetType().Name == "TextView" ||
														  s.GetType().Name == "EditText" ||
														  s.GetType().Name == "CheckBox" ||
														  s.GetType().Name == "RadioButton" ||
														  s.GetType().Name == "Button" ||
														  s.GetType().Name == "DCTextView" ||
														  s.GetType().Name == "ImageButton"))
													  .ToList();

				for (int i = 0; i < views.Count(); i++)
				{
					ItemForm itemForm = new ItemForm();
					itemForm.idForm = parent.Id;
					switch (views[i].GetType().Name)
					{
						case "CustomFormEditText":
						case "CustomFormRoundedEditText":
						case "CustomFormAutoCompleteTextView":
							// This is kept only if the view is a CustomFormEditText; otherwise
							// Input is null and the check below skips it.
							itemForm.Input = views[i] as CustomFormEditText;
							int level = 1;
							try
							{
								// attr_labelLevel is how many places back in the list the label
								// sits. It stays 1 if it can't be read.
								level = (itemForm.Input as CustomFormEditText).attr_labelLevel;
							}
							catch
							{
							}

							// Example: an input at index 5 with level 2 takes views[3] as its
							// label, but only if that view is a TextView.
							var labelCandidate = (i - level >= 0 && i - level < views.Count) ? views[i - level] : null;
							if (labelCandidate is TextView)
							{
								itemForm.Label = labelCandidate as TextView;
							}

							if (itemForm.Input == null) continue;
							elementLayouts.Add(itemForm);
							break;

						case "EditText":
							if (!incluirEditText) break;
							itemForm.Input = views[i] as EditText;
							try
							{
								// For the first view, i - 1 is out of range; the exception is
								// caught and the label stays null.
								itemForm.Label = views[i - 1] as TextView;
							}
							catch
							{
							}

							if (itemForm.Input == null) continue;
							elementLayouts.Add(itemForm);
							break;

						case "CheckBox":
							if (!incluirCheckBox) break;
							itemForm.Input = views[i];
							// Checkboxes, radio buttons and buttons get an empty label, so Label
							// is never null for them.
							itemForm.Label = new TextView(Application.Context);
							if (itemForm.Input == null) continue;
							elementLayouts.Add(itemForm);
							break;

						case "RadioButton":
							if (!incluirRadioButton) break;
							itemForm.Input = views[i];
							itemForm.Label = new TextView(Application.Context);
							if (itemForm.Input == null) continue;
							elementLayouts.Add(itemForm);
							break;

						case "Button":
						case "ImageButton":
							itemForm.Input = views[i];
							itemForm.Label = new TextView(Application.Context);
							if (itemForm.Input == null) continue;
							elementLayouts.Add(itemForm);
							break;
					}
				}
			}
			catch (Exception ex)
			{
				// An exception stops the scan, and the items found so far are returned.
				string erro = ex.Message;
			}

			return elementLayouts;
		}

		public List<View> GetAllChildren(View v)
		{
			List<View> list = new List<View>();
			try
			{
				// A view that is not a group is returned by itself.
				if (v is not ViewGroup) return new List<View> { v };
				if (v is GridView)
				{
					GridView viewGroup = (GridView)v;
					for (int i = 0; i < viewGroup.ChildCount; i++)
					{
						var child = viewGroup.GetChildAt(i);
						var layout = new List<View>();
						// Each child's subtree is preceded by its container. So a group with three
						// children appears three times, while an empty group adds nothing, not
						// even itself.
						layout.Add(v);
						layout.AddRange(GetAllChildren(child));
						list.AddRange(layout);
					}
				}
				else
				{
					var viewGroup = (ViewGroup)v;
					for (int i = 0; i < viewGroup.ChildCount; i++)
					{
						var child = viewGroup.GetChildAt(i);
						var layout = new List<View>();
						layout.Add(v);
						layout.AddRange(GetAllChildren(child));
						list.AddRange(layout);
					}
				}
			}
			catch (Exception)
			{
			}

			return list;
		}

		public void SetEnableAll(View view, bool enable)
		{
			// The result includes the root view. Repeated containers can be set more than once.
			GetAllChildren(view).Where(s => s.Enabled != enable).ToList().ForEach(s => s.Enabled = enable);
		}

		public ListView GetListView(TableLayout parent)
		{
			for (int i = 0; i < parent.ChildCount; i++)
			{
				// Only direct children are checked, by exact type name. The first match is
				// returned.
				if (parent.GetChildAt(i).GetType().Name == "ListView")
				{
					return parent.GetChildAt(i) as ListView;
				}
			}

			return null;
		}
	}
}
