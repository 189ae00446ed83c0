/*
 * Composes or edits a message made of a subject, a body and a recipient list picked in
 * ConsultaUsuarioActivity. An idCorreioMensagem extra of 0 means a new message; any other value
 * loads the message and its recipient rows into correioMensagem and listCorreioMensagemUsuario.
 * Recipients are kept in listUsuario as a comma-joined string of user ids, which is handed to the
 * picker and replaced by what the picker returns. The save menu item runs salvar, which inserts or
 * updates the message and brings the recipient rows in line with that string. The screen closes
 * only when salvar succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.correiomensagem;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.domain.correiomensagem;
using com.pelnedex.crm.domain.usuario;

namespace com.pelnedex.crm.activities.correiomensagem
{
    [Activity(Label = "MensagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class MensagemActivity : CRMActivity
    {
        private CorreioMensagem correioMensagem;
        private CorreioMensagemRepository correioMensagemDAO = CorreioMensagemRepository.Instance;
        private UsuarioRepository usuarioDAO = UsuarioRepository.Instance;
        /// <summary>
        /// Null while the message is new. salvar assigns it from the insert, so the recipient rows
        /// can reference the new message.
        /// </summary>
        private Int64? IDCorreioMensagem;
        private List<CorreioMensagemUsuario> listCorreioMensagemUsuario = new List<CorreioMensagemUsuario>();
        /// <summary>
        /// User ids joined by commas without spaces, e.g. "4,9". salvar splits this on commas and
        /// converts each part to a number.
        /// </summary>
        private String listUsuario = "";
        //INICIO CONTROLES DA TELA
        private TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.ovTL_Parent); } }
        private EditText ovTXT_Destinatarios { get { return FindViewById<EditText>(Resource.Id.ovTXT_Destinatarios); } }
        private EditText ovTXT_Assunto { get { return FindViewById<EditText>(Resource.Id.ovTXT_Assunto); } }
        private EditText ovTXT_Mensagem { get { return FindViewById<EditText>(Resource.Id.ovTXT_Mensagem); } }
        /// <summary>
        /// Prevents the recipient picker from being opened a second time before it returns;
        /// OnActivityResult resets it.
        /// </summary>
        private bool isOpen;
        //FIM CONTROLES DA TELA

        public MensagemActivity() : base(Resource.Layout.fcm_mensagem, "", false, false) { }

        // inicia a activity
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // verifica se deve ou nao fechar a activity atual
            if (FechandoActivity())
                return;

            // seta nova tela na activity atual
            SetContentView(Resource.Layout.dcs_advanced_view);

            // cria cabecalho
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);

            // prepara validacoes com suporte a 'data-validation' do HTML 5 
            fv.PrepareValidation(FormElements);

            //pega o valor passado na intent
            IDCorreioMensagem = Intent.Extras.GetInt("idCorreioMensagem");

            if (IDCorreioMensagem == 0)
                IDCorreioMensagem = null;
            if (IDCorreioMensagem != null)
            {
                correioMensagem = correioMensagemDAO.findCorreioMensagem((Int64)this.IDCorreioMensagem);
                if (correioMensagem != null)
                {
                    ovTXT_Assunto.Text = correioMensagem.assunto;
                    // Newlines in the body are turned into "<br />" before the text is shown.
                    ovTXT_Mensagem.Text = correioMensagem.mensagem.Replace("\n", "<br />");
                }
                // Recipient rows are loaded even when the message itself was not found. In that
                // case salvar refuses to update because correioMensagem stays null.
                listCorreioMensagemUsuario = correioMensagemDAO.findCorreioMensagemUsuario((Int64)this.IDCorreioMensagem);
                listUsuario = String.Join(",", listCorreioMensagemUsuario.Select(u => u.idUsuario));
                // The field shows names separated by comma and space, while listUsuario holds the
                // matching ids without spaces.
                ovTXT_Destinatarios.Text = String.Join(", ", listCorreioMensagemUsuario.Select(usu => usu.nome));
            }

            ovTXT_Destinatarios.Click += delegate
            {
                if (isOpen == false)
                {
                    Intent intent = new Intent(this, typeof(ConsultaUsuarioActivity));
                    intent.PutExtra("listUsuario", listUsuario);
                    // Request code 0 is the code that OnActivityResult checks for.
                    StartActivityForResult(intent, 0);
                    isOpen = true;
                }
            };

        }

        // cria menu de opcoes
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // verifica se deve ou nao fechar a activity atual
            if (FechandoActivity())
                return false;

            // forca exibicao dos itens do menu de opcoes
            MenuInflater.Inflate(Resource.Menu.dcs_edit, menu);
            menu.FindItem(Resource.Id.menuEditarDados).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        // clicou em um item do menu de opcoes
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menuEditarDados:
                    // The screen closes only when salvar returns true. On failure it stays open
                    // with the user's input.
                    if (salvar())
                        Finish();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        // retorna resultado de uma activity
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Cleared for every result, including a cancel, so the picker can be opened again.
            isOpen = false;
            if (requestCode == 0 && resultCode == Android.App.Result.Ok)
            {
                // The returned ids replace the previous selection entirely. An empty or missing
                // string leaves the field blank.
                listUsuario = data.GetStringExtra("listUsuario");
                ovTXT_Destinatarios.Text = "";
                if (!String.IsNullOrEmpty(listUsuario))
                {
                    List<Usuario> _listUsuario = usuarioDAO.findUsuariosDestinatarios(listUsuario);
                    if (_listUsuario != null && _listUsuario.Count > 0)
                    {
                        ovTXT_Destinatarios.Text = String.Join(", ", _listUsuario.Select(usu => usu.nome));
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without finishing the save when validation fails, when an insert returns
        /// null, when the loaded message is missing, or when any step throws. An exception is
        /// reported and shown before false is returned.
        /// </summary>
        private bool salvar()
        {
            if (!fv.Validate(FormElements))
                return false;
            // An empty listUsuario splits into a single empty string. Convert.ToInt64 rejects that
            // string, so saving with no recipients ends in the catch block.
            String[] listUsuario = this.listUsuario.Split(',');
            try
            {
                if (IDCorreioMensagem == null)
                {
                    IDCorreioMensagem = correioMensagemDAO.insertCorreioMensagem(ovTXT_Assunto.Text, ovTXT_Mensagem.Text);
                    if (IDCorreioMensagem == null)
                        return false;
                    // New message: one recipient row is inserted for each id in the string.
                    foreach (var usuario in listUsuario)
                    {
                        Int64 IDUsuario = Convert.ToInt64(usuario);
                        correioMensagemDAO.insertCorreioMensagemUsuario((Int64)this.IDCorreioMensagem, IDUsuario);
                    }
                }
                else
                {
                    if (correioMensagem == null)
                        return false;
                    correioMensagemDAO.updateCorreioMensagem((Int64)this.IDCorreioMensagem, ovTXT_Assunto.Text, ovTXT_Mensagem.Text);
                    // Edit: each id without an existing row gets one inserted and appended to
                    // listCorreioMensagemUsuario, so the removal loop below sees it as still
                    // selected.
                    foreach (var usuario in listUsuario)
                    {
                        Int64 IDUsuario = Convert.ToInt64(usuario);
                        CorreioMensagemUsuario _correioMensagemUsuario = listCorreioMensagemUsuario.Where(x => x.idUsuario == IDUsuario).FirstOrDefault();
                        if (_correioMensagemUsuario == null)
                        {
                            Int64? id = correioMensagemDAO.insertCorreioMensagemUsuario((Int64)this.IDCorreioMensagem, IDUsuario);
                            if (id == null)
                                return false;
                            _correioMensagemUsuario = new CorreioMensagemUsuario();
                            _correioMensagemUsuario.idCorreioMensagem = this.IDCorreioMensagem;
                            _correioMensagemUsuario.idCorreioMensagemUsuario = id;
                            _correioMensagemUsuario.idUsuario = IDUsuario;
                            listCorreioMensagemUsuario.Add(_correioMensagemUsuario);
                        }
                    }
                    // Rows whose user is no longer in the string are deleted. Example: existing
                    // recipients 5 and 7 with a new string "7,9" insert 9, keep 7 and delete the
                    // row for 5.
                    foreach (CorreioMensagemUsuario correioMensagemUsuario in listCorreioMensagemUsuario)
                    {
                        if (!(listUsuario.Any(usuario => Convert.ToDecimal(usuario) == correioMensagemUsuario.idUsuario)))
                        {
                            correioMensagemDAO.deleteCorreioMensagemUsuario((Int64)correioMensagemUsuario.idCorreioMensagemUsuario);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);

                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
                return false;

            }

        }

    }
}
