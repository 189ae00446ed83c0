using Android.Content;
using System.Linq;
using Android.Widget;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore
{
    /// <summary>
    /// Builds one TableRow per input inside Container and keeps each row's visibility in line with
    /// IsVisible and ShowChilds.
    /// </summary>
    public class DynamicInputsCore
    {
        private Context _Context;

        //Não há necessidade de ser entidade aqui
        public List<DynamicInputs> Inputs;
        public LinearLayout Container { get; set; }

        public DynamicInputsCore(Context context, List<DynamicInputs> _inputs, LinearLayout _cont = null)
        {
            try
            {
                this._Context = context;
                this.Inputs = _inputs;

                // If no layout is supplied, a new styled one is made. A supplied one is emptied
                // next so rows from an earlier build are not kept.
                this.Container = _cont == null ? new LinearLayout(new Android.Views.ContextThemeWrapper(this._Context, Resource.Style.LiftMobileLinearLayout)) : _cont;
                this.Container.RemoveAllViews();
            }catch(System.Exception ex)
            {
                throw ex;
            }
        }

        public async Task GenerateFields()
        {
            foreach (var item in Inputs)
            {
                await GenerateDynamicInput(item);

                if (item.Childs != null)
                {
                    // Children are added right after their parent, so their rows appear below it.
                    foreach (var subitem in item.Childs)
                    {
                        await GenerateDynamicInput(subitem);
                        this.UpdateVisibility(subitem);
                    }
                }

                // The parent is updated only after its children exist, because UpdateVisibility
                // also shows or hides the child rows and overrides what each child set on its own.
                this.UpdateVisibility(item);
            }
        }

        public void DestroyAllEntrys()
        {
            this.Container.RemoveAllViews();
        }

        public void Update(IEnumerable<string> CampoNome)
        {
            CampoNome.ToList().ForEach(x =>
            {
                // Only top-level inputs are matched by CampoNome; children are reached through
                // their parent's UpdateVisibility.
                this.Inputs.Where(DI => DI.CampoNome == x).ToList().ForEach(IP =>
                {
                    IP.UpdateInput();
                    this.UpdateVisibility(IP);
                });
            });
        }

        public void Update()
        {
            this.Inputs.ForEach(IP =>
            {
                IP.UpdateInput();
                this.UpdateVisibility(IP);
            });
        }

        /// <summary>
        /// Parent.Parent is the TableRow built in GenerateDynamicInput (FormEditText, then the
        /// vertical LinearLayout, then the row). Changing that nesting breaks these casts.
        /// </summary>
        public void UpdateVisibility(DynamicInputs input)
        {
            if (!input.IsVisible)
            {
                ((TableRow)input.FormEditText.Parent.Parent).Visibility = Android.Views.ViewStates.Gone;
                // A hidden input loses its value so a hidden field keeps no stale answer.
                input.Valor = null;
            }
            else
            {
               ((TableRow)input.FormEditText.Parent.Parent).Visibility = Android.Views.ViewStates.Visible;
            }

            if (input.Childs != null)
            {
                foreach (var child in input.Childs)
                {
                    if (!input.IsVisible || !input.ShowChilds)
                    {
                        ((TableRow)child.FormEditText.Parent.Parent).Visibility = Android.Views.ViewStates.Gone;
                        child.Valor = null;
                    }
                    else
                    {
                       ((TableRow)child.FormEditText.Parent.Parent).Visibility = Android.Views.ViewStates.Visible;
                    }
                }
            }
        }

        private async Task GenerateDynamicInput(DynamicInputs item)
        {
            var _container = new TableRow(new Android.Views.ContextThemeWrapper(this._Context, Resource.Style.LiftMobileTableRow));
            _container.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
            // For example, CampoNome "Cidade" gives "Dynamic_Inputs_ovLBL_Cidade".
            _container.ContentDescription = $"Dynamic_Inputs_ovLBL_{item.CampoNome}";

            var _content = new LinearLayout(new Android.Views.ContextThemeWrapper(this._Context, Resource.Style.LiftMobileLinearLayout));
            _content.Orientation = Orientation.Vertical;
            _content.SetPadding(0, 0, GetDp(10), 0);

            var _title = new TextView(new Android.Views.ContextThemeWrapper(this._Context, Resource.Style.LiftMobileTextViewLabelStyle), null, 0);
            _title.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
            _title.Text = string.Format("{0}", item.NomenclaturaDoInput);
            _title.SetPadding(0, GetDp(7), 0, GetDp(7));

            _content.AddView(_title);
            // FormEditText is read only after CreateFields has finished.
            await item.CreateFields(this._Context);
            _content.AddView(item.FormEditText);
            _container.AddView(_content);
            this.Container.AddView(_container);
        }

        private int GetDp(int value)
        {
            // Converts dp to pixels, rounded to the nearest pixel: 10 dp at density 2.75 is 27.5 +
            // 0.5, giving 28 px.
            return (int)(value * Android.App.Application.Context.Resources.DisplayMetrics.Density + 0.5f);
        }
    }
}
