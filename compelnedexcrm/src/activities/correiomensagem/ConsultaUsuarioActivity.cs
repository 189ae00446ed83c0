/*
 * Lets the user pick message recipients from a checkable list, optionally narrowed to one user
 * group and filtered by name. The caller's comma-separated id list sets the initial checks.
 * listGrupoUsuario holds the chosen users across reloads, while list always holds exactly the rows
 * the adapter shows, so a row position indexes into it. Startup, the group popup and the name
 * filter each reload through SelecionarUsuarios. Saving returns the chosen ids joined by commas in
 * the listUsuario extra with Result.Ok.
 */
namespace com.pelnedex.crm.activities.correiomensagem
{
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using global::com.pelnedex.crm.arquitetura.cm.geral;
    using global::com.pelnedex.crm.arquitetura.repository.grupousuario;
    using global::com.pelnedex.crm.arquitetura.repository.usuario;
    using global::com.pelnedex.crm.contracts.grupousuario;
    using global::com.pelnedex.crm.contracts.usuario;
    using global::com.pelnedex.crm.domain.grupousuario;
    using global::com.pelnedex.crm.domain.usuario;
    using global::com.pelnedex.crm.utils;
    using global::com.pelnedex.crm.utils.componentes;
    using Java.Lang;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Activity(Label = "ConsultaUsuarioActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaUsuarioActivity : CRMActivity
    {
        /// <summary>
        /// Fetched again each time the group field is tapped, ordered by codigo descending.
        /// </summary>
        private List<GrupoUsuario> grupos;
        private GrupoUsuario grupoUsuario;
        IGrupoUsuarioRepository _repGU = GrupoUsuarioRepository.Instance;
        IUsuarioRepository _repUsu = UsuarioRepository.Instance;
        /// <summary>
        /// Users chosen so far, matched by Id and kept across group changes and filtering.
        /// </summary>
        List<UsuarioMultiSelecao> listGrupoUsuario = new List<UsuarioMultiSelecao>();
        /// <summary>
        /// Rows currently bound to the list view, with an Id 0 "all" row first whenever any user
        /// was loaded.
        /// </summary>
        List<UsuarioMultiSelecao> list = new List<UsuarioMultiSelecao>();
        /// <summary>
        /// Comma-separated ids from the caller, used only to set check states when rows are loaded.
        /// </summary>
        string listUsuario = "";

        public ConsultaUsuarioActivity() : base(Resource.String.correiomensagem_usuarios_titulo, "", false, false)
        {

        }

        CustomFormEditText ovTXT_Grupo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Grupo);
        CustomFormEditText ovTXT_Usuario => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Usuario);
        LinearLayout ovEmpty { get { return FindViewById<LinearLayout>(Resource.Id.ovEMPTY); } }
        ListView ovLV_Usuario { get { return FindViewById<ListView>(Resource.Id.ovLV_UsuarioList); } }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity()) { return; }
            SetContentView(Resource.Layout.correiomensagem_usuarios);
            ovTXT_Grupo.Click += ovTXT_Grupo_Click;
            ovLV_Usuario.ItemClick += LV_Usuario_ItemClick;
            ovLV_Usuario.Scroll += ovLV_Usuario_Scroll;
            // A comma-separated id list from the caller marks users as already chosen. It sets the
            // check state of the rows, and the rows checked on the first load fill listGrupoUsuario.
            listUsuario = Intent.GetStringExtra("listUsuario");
            SelecionarUsuarios();
            listGrupoUsuario.AddRange(list.Where(x => x.Checked));
            ovTXT_Usuario.TextChanged += ovTXT_Usuario_TextChanged;
        }

        /// <summary>
        /// Walks only the rows currently on screen and re-checks any whose text equals the Nome of
        /// a chosen user; it never unchecks a row.
        /// </summary>
        private void ovLV_Usuario_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            ListView listView = ovLV_Usuario;
            int childCount = listView.ChildCount;
            for (int i = 0; i < childCount; i++)
            {
                CheckedTextView vw = (CheckedTextView)listView.GetChildAt(i);
                if (listGrupoUsuario.Where(s => s.Nome.Equals(vw.Text)).Count() > 0)
                {
                    vw.Checked = true;
                }
            }
        }

        private void ovTXT_Usuario_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Reloads once at least two non-blank characters are typed, or when the field is
            // emptied. Typing "a" does nothing, "an" filters, and a lone space neither filters nor
            // resets.
            if (ovTXT_Usuario.Text.Trim().Length > 1)
            {
                SelecionarUsuarios();
            }
            else if ((sender as EditText).Text.IsNullOrEmpty())
            {
                SelecionarUsuarios();
            }
        }

        private void LV_Usuario_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Adds or removes the tapped user according to the row's new check state; the Id 0 row
            // also pushes its state to every row through SelecionarTodos.
            UsuarioMultiSelecao grupoUsuarioEscolhido = e.Parent.GetItemAtPosition(e.Position).Cast<UsuarioMultiSelecao>();
            AdicionaUsuarioLista(grupoUsuarioEscolhido, ((CheckedTextView)e.View).Checked);
            if (grupoUsuarioEscolhido.Id == 0) { SelecionarTodos(e.View); }
        }

        private async void ovTXT_Grupo_Click(object sender, EventArgs e)
        {
            // The group fetch runs inside DroidUtils.ExecuteTask and is awaited, so grupos is set
            // before the popup is built.
            await DroidUtils.ExecuteTask(() =>
            {
                grupos = _repGU.findGrupoUsuario().OrderByDescending(s => s.codigo).ToList();
            });
            abreSeletorPopup(Resource.String.correiomensagem_grupo_titulo, grupos, (View)sender, (s1, e1) =>
            {
                var itemSelecionado = e1.Parent.GetItemAtPosition(e1.Position);
                grupoUsuario = itemSelecionado.Cast<GrupoUsuario>();
                ovTXT_Grupo.Text = grupoUsuario.descricao;
                // Picking a group replaces the shown rows with that group's users; users already
                // chosen stay in listGrupoUsuario.
                SelecionarUsuarios();
            }, () => { return DBNull.Value; }, null, null, null, true, false);
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) { return false; }
            MenuInflater.Inflate(Resource.Menu.menu_cadastro, menu);
            menu.FindItem(Resource.Id.action_salvar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_salvar)
            {
                // At least one user must be chosen. Ids are joined with commas, so users 3 and 7
                // give "3,7".
                if (listGrupoUsuario.Count > 0)
                {
                    Intent result = new Intent();
                    result.PutExtra("listUsuario", string.Join(",", listGrupoUsuario.Select((UsuarioMultiSelecao s) => { return s.Id; })));
                    SetResult(Result.Ok, result);
                    this.Finish();
                }
                else
                {
                    DCUtils.MostraMensagem("", Resource.String.correiomensagem_mensagem_valida_grupousuario, DCMessagePosition.Bottom);
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        void SelecionarUsuarios()
        {
            list.Clear();
            if (grupoUsuario == null || grupoUsuario.descricao == "Todos")
            {
                list.AddRange(_repUsu.findUsuariosMultiSelecaoDestinatarios(""));
            }
            else
            {
                list.AddRange(_repGU.findUsuariosMultiSelecaoDoGrupoUsuario(grupoUsuario.idGrupoUsuario));
            }

            if (list.Count > 0)
            {
                // The "all" row gets Id 0, which LV_Usuario_ItemClick uses to recognise it.
                list.Insert(0, new UsuarioMultiSelecao() { Id = 0, Nome = GetString(Resource.String.correiomensagem_multiselecao_todos), Login = GetString(Resource.String.correiomensagem_multiselecao_todos) });
            }

            list.ForEach(x =>
            {
                // Checks come only from the caller's ids, not from choices made on this screen.
                // With listUsuario "3,7", the rows with Id 3 and 7 are checked and all others are
                // not.
                x.Checked = listUsuario.Split(',').Contains(x.Id.ToString()) ? true : false;
            });

            if (!(ovTXT_Usuario.Text.Trim().IsNullOrEmpty()))
            {
                // Case-insensitive substring filter on Nome, applied after the "all" row is
                // inserted, so that row stays only if its text matches. list is replaced by the
                // filtered copy so that it matches the adapter.
                list = list.Where((UsuarioMultiSelecao s) => { return s.Nome.ToLower().Contains(ovTXT_Usuario.Text.Trim().ToLower()); }).ToList();
            }

            ovLV_Usuario.ChoiceMode = ChoiceMode.Multiple;
            ovLV_Usuario.Adapter = this.getArrayAdapter(list, Android.Resource.Layout.SimpleListItemMultipleChoice);
            if (ovLV_Usuario.Adapter.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }

        private void SelecionarTodos(View view)
        {
            // Clearing first means that toggling "all" drops any chosen users outside the rows
            // currently shown.
            listGrupoUsuario.Clear();
            CheckedTextView linha = (CheckedTextView)view;
            // Applies the "all" row's state to every displayed row, the Id 0 row included. It adds
            // or removes list[i], which lines up with row i because the adapter is built from
            // list.
            for (int i = 0; i < ovLV_Usuario.Count; i++)
            {
                ovLV_Usuario.SetItemChecked(i, linha.Checked);
                AdicionaUsuarioLista(list[i], linha.Checked);
            }
        }

        private void AdicionaUsuarioLista(UsuarioMultiSelecao grupoUsuarioEscolhido, bool adiciona)
        {
            // Users are matched by id, so entries from an earlier reload of list still match, and a
            // user who is already present is kept when adiciona is true.
            if (adiciona && !listGrupoUsuario.Any(u => u.Id == grupoUsuarioEscolhido.Id))
            {
                listGrupoUsuario.Add(grupoUsuarioEscolhido);
            }
            else if (!adiciona)
            {
                // Removes every entry with that id; nothing happens if none is present.
                listGrupoUsuario.RemoveAll(u => u.Id == grupoUsuarioEscolhido.Id);
            }

        }
    }
}
