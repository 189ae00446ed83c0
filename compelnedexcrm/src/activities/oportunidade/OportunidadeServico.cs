/*
 * Records a service performed for a sales opportunity on Android, either creating a new service
 * with its own visit record or editing a stored one. The service lives in the static field
 * servico, and the visit record lives in the static RegraAtendimento.atendimento. The image
 * activity and RegraAtendimento read both, so they are reset in OnCreate and must stay linked
 * through the visit's listServicoAtendimento. OnCreate loads the opportunity and service from
 * intent extras, and OnPostCreate wires the pickers and fills the form. The save menu item
 * validates, then Salvar writes the visit, the service and image changes, may link a pending
 * agenda entry, and ends in FinalizaServico, which closes the screen on success.
 */
using System.Diagnostics;
using com.pelnedex.crm.activities.agenda;
using com.pelnedex.crm.activities.servicoatendimento;
using com.pelnedex.crm.contracts.local;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.oportunidade
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Views;
    using Android.Widget;

    using global::com.pelnedex.crm.arquitetura.cm.geral;
    using global::com.pelnedex.crm.arquitetura.repository.atendimento;
    using global::com.pelnedex.crm.arquitetura.repository.configuracao;
    using global::com.pelnedex.crm.arquitetura.repository.oportunidade;
    using global::com.pelnedex.crm.arquitetura.repository.servicoatendimento;
    using global::com.pelnedex.crm.arquitetura.repository.tipoatendimento;
    using global::com.pelnedex.crm.arquitetura.repository.contato;
    using global::com.pelnedex.crm.contracts.atendimento;
    using global::com.pelnedex.crm.contracts.configuracao;
    using global::com.pelnedex.crm.contracts.contato;
    using global::com.pelnedex.crm.contracts.oportunidade;
    using global::com.pelnedex.crm.contracts.servicoatendimento;
    using global::com.pelnedex.crm.contracts.tipoatendimento;
    using global::com.pelnedex.crm.domain.agenda;
    using global::com.pelnedex.crm.domain.atendimento;
    using global::com.pelnedex.crm.domain.consulta;
    using global::com.pelnedex.crm.domain.contato;
    using global::com.pelnedex.crm.domain.local;
    using global::com.pelnedex.crm.domain.oportunidade;
    using global::com.pelnedex.crm.domain.servicoatendimento;
    using global::com.pelnedex.crm.domain.servicoatendimentoimagem;
    using global::com.pelnedex.crm.domain.tipoatendimento;

    using Microcharts;
    using global::com.pelnedex.crm.arquitetura.regras.atendimento;

    using SkiaSharp;
    using global::com.pelnedex.crm.arquitetura.repository.agenda;
    using global::com.pelnedex.crm.arquitetura.repository.local;

    /// <summary>
    /// Orientation and screen-size changes are handled in place, so rotating the device does not
    /// recreate the activity and does not rerun OnCreate, which would reset servico and the shared
    /// visit record and drop unsaved picker choices.
    /// </summary>
    [Activity(Label = "OportunidadeServico", ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class OportunidadeServico : CRMActivity
    {
        /// <summary>
        /// Static list of form items gathered by PreencheTela and handed to fv.PrepareValidation.
        /// ValidaServico validates this same list, so it depends on PreencheTela having run in
        /// OnPostCreate first.
        /// </summary>
        private static List<ItemForm> FormElements;
        /// <summary>
        /// Read only in Salvar, to get the limit in days used when searching for pending agenda
        /// entries.
        /// </summary>
        private readonly IConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

        /// <summary>
        ///     The menu.
        /// </summary>
        private IMenu menu;

        /// <summary>
        ///     The local dao.
        /// </summary>
        private readonly ILocalRepository repLocal = LocalRepository.Instance;

        /// <summary>
        ///     The oportunidade.
        /// </summary>
        private Oportunidade oportunidade;

        /// <summary>
        ///     The oportunidade dao.
        /// </summary>
        private readonly IOportunidadeRepository _repOportunidade = OportunidadeRepository.Instance;

        /// <summary>
        /// Used only by the contact picker, which lists the contacts of the opportunity's partner.
        /// </summary>
        private readonly IContatoRepository _repContato = ContatoRepository.Instance;
        /// <summary>
        /// Loads stored visit records, both in CarregaImagens to replace the shared visit and in
        /// AlterouRegistro to compare the form against what was saved.
        /// </summary>
        private readonly IAtendimentoRepository repAtendimento = AtendimentoRepository.Instance;


        /// <summary>
        ///     The servico.
        /// </summary>
        public static ServicoAtendimento servico;

        /// <summary>
        ///     The servicoatendimento dao.
        /// </summary>
        private readonly IServicoAtendimentoRepository _repServicoAtendimento = ServicoAtendimentoRepository.Instance;

        /// <summary>
        /// Supplies the full list of visit types each time the type picker opens.
        /// </summary>
        private readonly ITipoAtendimentoRepository repTipoAtendimento = TipoAtendimentoRepository.Instance;
        /// <summary>
        /// Set by the location picker or, in GeraOuAlteraAtendimento, from the opportunity's
        /// IDLocal. Its endereco is copied to the visit, and null gives a null address.
        /// </summary>
        private Local local;

        /// <summary>
        ///     The local list.
        /// </summary>
        private List<Local> localList = new List<Local>();
        /// <summary>
        /// Read from the intent in OnCreate and passed only to the update call in Salvar; 0 when
        /// the extra is absent.
        /// </summary>
        private long IDOportunidadeHistorico;

        /// <summary>
        /// Set by the type picker and cleared by its clear callback. AlterouRegistro compares it
        /// with the stored visit type.
        /// </summary>
        private TipoAtendimento tipoAtendimento;
        /// <summary>
        /// Contact chosen in the picker. When it is null, GeraOuAlteraAtendimento falls back to the
        /// opportunity's NomeContato.
        /// </summary>
        private Contato contato;

        /// <summary>
        /// Picker lists hold the most recent query result and are reloaded on every click, unlike
        /// localList, which is cached.
        /// </summary>
        private List<ServicoAtendimento> listServico;
        private List<Oportunidade> listOportunidades;
        private List<TipoAtendimento> listTipoAtendimento;

        /// <summary>
        ///     Initializes a new instance of the <see cref="OportunidadeServico" /> class.
        /// </summary>
        public OportunidadeServico()
            : base(2131559974, string.Empty, false, false)
        {
        }

        /// <summary>
        ///     Gets the oportunidade_ov txt_ local.
        /// </summary>
        private TextView OportunidadeServico_ovTXT_Local => FindViewById<TextView>(Resource.Id.OportunidadeServico_ovTXT_Local);

        /// <summary>
        ///     Gets the oportunidade_ov txt_ data.
        /// </summary>
        private CustomFormEditText OportunidadeServico_ovTXT_Data
            => FindViewById<CustomFormEditText>(Resource.Id.OportunidadeServico_ovTXT_Data);

        /// <summary>
        ///     Gets the oportunidade_ov txt_ hora.
        /// </summary>
        private CustomFormEditText OportunidadeServico_ovTXT_Hora
            => FindViewById<CustomFormEditText>(Resource.Id.OportunidadeServico_ovTXT_Hora);

        /// <summary>
        ///     Gets the oportunidade_ov txt_ contato.
        /// </summary>
        private CustomFormEditText OportunidadeServico_ovTXT_Contato
            => FindViewById<CustomFormEditText>(Resource.Id.OportunidadeServico_ovTXT_Contato);

        /// <summary>
        ///     Gets the oportunidade_ov txt_ tipo atendimento.
        /// </summary>
        private CustomFormEditText OportunidadeServico_ovTXT_TipoAtendimento
            => FindViewById<CustomFormEditText>(Resource.Id.OportunidadeServico_ovTXT_TipoAtendimento);

        /// <summary>
        ///     Gets the oportunidade_ov txt_ tempo.
        /// </summary>
        private CustomFormEditText OportunidadeServico_ovTXT_Tempo
            => FindViewById<CustomFormEditText>(Resource.Id.OportunidadeServico_ovTXT_Tempo);

        /// <summary>
        ///     Gets the oportunidade_ov txt_ descricao.
        /// </summary>
        private CustomFormEditText OportunidadeServico_ovTXT_Descricao
            => FindViewById<CustomFormEditText>(Resource.Id.OportunidadeServico_ovTXT_Descricao);

        /// <summary>
        ///     Gets the oportunidade_ov txt_ icone servico.
        /// </summary>
        private TextView OportunidadeServico_ovTXT_IconeServico
            => FindViewById<TextView>(Resource.Id.OportunidadeServico_ovTXT_IconeServico);

        /// <summary>
        ///     Gets the oportunidade_ov txt_ servico.
        /// </summary>
        private CustomFormEditText OportunidadeServico_ovTXT_Servico
            => FindViewById<CustomFormEditText>(Resource.Id.OportunidadeServico_ovTXT_Servico);

        /// <summary>
        ///     Gets the oportunidade_ov txt_ oportunidade.
        /// </summary>
        private TextView OportunidadeServico_ovTXT_Oportunidade
            => FindViewById<TextView>(Resource.Id.OportunidadeServico_ovTXT_Oportunidade);

        /// <summary>
        ///     The on create.
        /// </summary>
        /// <param name="savedInstanceState">
        ///     The saved instance state.
        /// </param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base class must run before SetContentView and before any FindViewById lookup
            // below.
            base.OnCreate(savedInstanceState);

            // caso esteja criando Servico -> nao pode preencher obj de alteração
            this.oportunidade = null;
            // servico is static, so assigning a fresh object here drops any service left over from
            // an earlier instance of this screen.
            servico = new ServicoAtendimento();
            // An empty image list lets AtualizarLabelImagensServico, OnActivityResult and Salvar
            // filter it without a null check.
            servico.listServicoAtendimentoImagem = new List<ServicoAtendimentoImagem>();

            local = null;
            // A new empty visit record means Salvar will insert a visit, unless CarregaImagens
            // swaps in a stored one for an existing service.
            RegraAtendimento.atendimento = new Atendimento();

            // The layout must be inflated before the FindViewById-backed properties are read.
            this.SetContentView(Resource.Layout.OportunidadeServicoActivity);

            // GetIntExtra returns the default 0 when the extra is absent, and 0 is treated
            // throughout as "no value".
            IDOportunidadeHistorico = Intent.GetIntExtra("IDOportunidadeHistorico", 0);
            // An int extra widened to long. A value of 0 leaves oportunidade null, which disables
            // the contact and location pickers and skips the defaults in PreencheTela.
            long idOportunidade = Intent.GetIntExtra("idOportunidade", 0);
            if (idOportunidade != 0)
            {
                // Takes the first match, or null if the query returns nothing, so a missing
                // opportunity behaves like no extra at all.
                this.oportunidade =
                    _repOportunidade
                    .GetOportunidades(-1L, decimal.MinusOne, Convert.ToInt64(idOportunidade), true)
                    .FirstOrDefault();
            }

            // A non-zero id means an existing service is being edited instead of a new one
            // created.
            long idServicoAtendimento = Intent.GetIntExtra("idServicoAtendimento", 0);
            if (idServicoAtendimento != 0)
            {
                // A null result is replaced by an empty service, so the later code can still
                // dereference servico.
                servico = _repServicoAtendimento.selectServicoAtendimento(Convert.ToInt64(idServicoAtendimento));

                if (servico == null)
                    servico = new ServicoAtendimento();

                // Cleared here so that CarregaImagens fills the list from the repository and
                // nothing from the loaded object is kept.
                servico.listServicoAtendimentoImagem = new List<ServicoAtendimentoImagem>();

                // Loads the stored images and the stored visit record for this service.
                CarregaImagens(idServicoAtendimento);
            }
            else
            {
                // For a new service, registering it in the shared visit's list is what lets
                // OnActivityResult find it again after images are added, and lets
                // RegraAtendimento.ValidaImagens check it.
                if (RegraAtendimento.atendimento.listServicoAtendimento == null)
                    RegraAtendimento.atendimento.listServicoAtendimento = new List<ServicoAtendimento>();

                RegraAtendimento.atendimento.listServicoAtendimento.Add(servico);
            }
            // Draws the image-count icons. This has effect only when the service already requires
            // images, which is the case only when it was loaded from storage.
            AtualizarLabelImagensServico();
        }

        /// <summary>
        /// Links an existing service to the visit record: a non-zero idAtendimento replaces the
        /// shared visit with the stored one, so Salvar updates it rather than creating another. The
        /// service's stored images are then loaded, and the service is appended to the visit's list
        /// for the image activity and image validation.
        /// </summary>
        protected void CarregaImagens(long idServicoAtendimento)
        {
            if (servico.idAtendimento != 0)
                RegraAtendimento.atendimento = repAtendimento.GetPorID((long) servico.idAtendimento);

            // Replaces the empty list set in OnCreate with the stored images for this service id.
            servico.listServicoAtendimentoImagem =
                this._repServicoAtendimento.findServicoAtendimentoImagens(idServicoAtendimento);

            // Visits loaded from storage, or still the empty one from OnCreate, may have no list
            // yet, so one is created before the append.
            if (RegraAtendimento.atendimento.listServicoAtendimento == null)
                RegraAtendimento.atendimento.listServicoAtendimento = new List<ServicoAtendimento>();

            RegraAtendimento.atendimento.listServicoAtendimento.Add(servico);
        }

        /// <summary>
        ///     The on post create.
        /// </summary>
        /// <param name="savedInstanceState">
        ///     The saved instance state.
        /// </param>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            // The click handlers are attached here, after OnCreate has set the layout, so the
            // FindViewById properties resolve.
            base.OnPostCreate(savedInstanceState);
            this.OportunidadeServico_ovTXT_Local.Click += this.OportunidadeServico_ovTXT_Local_Click;
            this.OportunidadeServico_ovTXT_Contato.Click += this.OportunidadeServico_ovTXT_Contato_Click;
            this.OportunidadeServico_ovTXT_TipoAtendimento.Click += this.OportunidadeServico_ovTXT_TipoAtendimento_Click;
            this.OportunidadeServico_ovTXT_Servico.Click += this.OportunidadeServico_ovTXT_Servico_Click;
            this.OportunidadeServico_ovTXT_Oportunidade.Click += this.OportunidadeServico_ovTXT_Oportunidade_Click;
            // Runs last so the handlers exist and FormElements is built before the user can reach
            // the save item.
            PreencheTela();
        }

        /// <summary>
        /// The on create options menu.
        /// </summary>
        /// <param name="menu">
        /// The menu.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Kept for OnBackPressed, which reads the save item's enabled state from it and so
            // depends on this method having already run.
            this.menu = menu;
            // Inflates the shared save menu, then makes visible only the save and insert-image
            // items this screen uses.
            this.MenuInflater.Inflate(Resource.Menu.SalvarMaisMenu, menu);

            menu.FindItem(Resource.Id.Salvar_SalvarMaisMenu).SetVisible(true);
            menu.FindItem(Resource.Id.Inserir_Imagem_ServicoOportunidadeMenu).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// The on menu item selected.
        /// </summary>
        /// <param name="featureId">
        /// The feature id.
        /// </param>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            // Stays null for the save item, so only the insert-image branch starts another
            // activity below.
            Intent intent = null;
            switch (item.ItemId)
            {
                case Resource.Id.Salvar_SalvarMaisMenu:
                    // Nothing is written unless both the form rules and the image rule pass.
                    if (ValidaServico())
                        Salvar();
                    break;

                case Resource.Id.Inserir_Imagem_ServicoOportunidadeMenu:
                    // Opens the image activity. It edits the images of this service through the
                    // shared visit record, not through returned data.
                    intent = new Intent(this, typeof(InserirServicoAtendimentoImagemActivity));

                    // Only a stored service has an id to send, and it is passed as a string. A new
                    // service sends only the catalogue service id.
                    if (servico.idServicoAtendimento != null)
                        intent.PutExtra("idServicoAtendimento", servico.idServicoAtendimento.Value.ToString());

                    intent.PutExtra("idServico", servico.idServico.ToString());
                    intent.PutExtra("fromOportunidade", true);
                    break;
            }

            // The request code is 0, and OnActivityResult does not check it or the result code.
            if (intent != null)
                StartActivityForResult(intent, 0);

            // Defers to the base class for items not handled here and for the final return value.
            return base.OnMenuItemSelected(featureId, item);
        }

        /// <summary>
        /// The on activity result.
        /// </summary>
        /// <param name="requestCode">
        /// The request code.
        /// </param>
        /// <param name="resultCode">
        /// The result code.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Runs after the image activity for any result, including cancel. For a new service
            // (id null or 0), it takes the image list from the entry in the shared visit's list
            // whose id equals servico's id. First needs such an entry, which the Add in OnCreate
            // provides. A stored service keeps its own list, which is then refreshed into the
            // labels.
            base.OnActivityResult(requestCode, resultCode, data);
            if (!servico.idServicoAtendimento.HasValue || servico.idServicoAtendimento == 0)
                servico.listServicoAtendimentoImagem =
                    RegraAtendimento.atendimento.listServicoAtendimento
                        .Where(x => x.idServicoAtendimento == (servico.idServicoAtendimento)).First()
                        .listServicoAtendimentoImagem;

            AtualizarLabelImagensServico();
        }

        /// <summary>
        /// The oportunidade_ov txt_ servico_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OportunidadeServico_ovTXT_Servico_Click(object sender, EventArgs e)
        {
            // Reloaded from the opportunity repository on every click, so the popup shows the
            // current catalogue of services.
            this.listServico = this._repOportunidade.GetServicoOportunidade();
            this.abreSeletorPopup(
                Resource.String.lbllstservico, 
                this.listServico, 
                sender as View, 
                (s1, e1) =>
                    {
                        // The adapter item is a Java object and has to be cast back to the domain
                        // type before its fields can be read.
                        ServicoAtendimento itemServico = e1.Parent.GetItemAtPosition(e1.Position).Cast<ServicoAtendimento>();

                        // Copies only the id, description and required image count onto the
                        // current servico. Its own id, visit link and images are kept, so
                        // switching services doesn't discard added images.
                        servico.idServico = itemServico.idServico;
                        servico.servico_descricao = itemServico.servico_descricao;
                        servico.QuantidaDeImagemObrigatoria = itemServico.QuantidaDeImagemObrigatoria;

                        SetServicoIcone(itemServico.icone);
                        OportunidadeServico_ovTXT_Servico.Text = itemServico.servico_descricao;

                        // The new service may require a different number of images, so the icon
                        // labels are redrawn.
                        AtualizarLabelImagensServico();
                    },
                () => DBNull.Value);
        }

        /// <summary>
        /// Draws one picture glyph per required image and splits them between two labels. Example:
        /// 3 required and 1 kept image. At i=0 the text is one glyph and i equals min(1,3)-1=0, so
        /// the inserted label gets one glyph and the buffer resets. Then i=1 and i=2 leave two
        /// glyphs for the required label. With 0 images the index -1 never matches, so the inserted
        /// label keeps its old text. With 5 images, min is 3, so all three glyphs go to the
        /// inserted label.
        /// </summary>
        private void AtualizarLabelImagensServico()
        {
            // A null list counts as empty, and images marked excluido don't count toward the
            // required number.
            var listServicoAtendimentoImagem = (servico.listServicoAtendimentoImagem ?? new List<ServicoAtendimentoImagem>()).Where(x => !x.excluido).ToList();
            // When no images are required, nothing is redrawn and both labels keep their earlier
            // text and visibility.
            if (servico.QuantidaDeImagemObrigatoria > 0)
            {
                var lblImagens = "";
                for (var i = 0; i < servico.QuantidaDeImagemObrigatoria; i++)
                {
                    lblImagens = lblImagens + FAUtil.GetCheatSheet("picture-o") + " ";
                    if (listServicoAtendimentoImagem != null && i == (listServicoAtendimentoImagem.Count >= servico.QuantidaDeImagemObrigatoria ? servico.QuantidaDeImagemObrigatoria : listServicoAtendimentoImagem.Count) - 1)
                    {
                        this.ovTXT_Servico_Oportunidade_Imagem_Inserida.Text = lblImagens;
                        lblImagens = "";
                    }
                }
                // The glyphs from FAUtil.GetCheatSheet render as icons only in this icon font.
                this.ovTXT_Servico_Oportunidade_Imagem_Requerida.Typeface = Typefaces.get(this, "fonts/fontawesome-webfont.ttf");
                this.ovTXT_Servico_Oportunidade_Imagem_Inserida.Typeface = Typefaces.get(this, "fonts/fontawesome-webfont.ttf");
                this.ovTXT_Servico_Oportunidade_Imagem_Requerida.Text = lblImagens;
                this.ovTXT_Servico_Oportunidade_Imagem_Inserida.Visibility = ViewStates.Visible;
                this.ovTXT_Servico_Oportunidade_Imagem_Requerida.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Looked up on every access, so it is valid only after SetContentView.
        /// </summary>
        private TextView ovTXT_Servico_Oportunidade_Imagem_Inserida => FindViewById<TextView>(Resource.Id.ovTXT_Servico_Oportunidade_Imagem_Inserida);

        private TextView ovTXT_Servico_Oportunidade_Imagem_Requerida => FindViewById<TextView>(Resource.Id.ovTXT_Servico_Oportunidade_Imagem_Requerida);

        /// <summary>
        /// The oportunidade_ov txt_ oportunidade_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OportunidadeServico_ovTXT_Oportunidade_Click(object sender, EventArgs e)
        {
            // Lists all opportunities for the picker, reloaded on every click.
            this.listOportunidades =
                _repOportunidade.GetOportunidades(-1L, decimal.MinusOne, -1L, true);

            this.abreSeletorPopup(
                Resource.String.Oportunidade,
                this.listOportunidades,
                sender as View,
                (s1, e1) =>
                {
                    Java.Lang.Object itemString = e1.Parent.GetItemAtPosition(e1.Position);
                    // The chosen opportunity replaces the one from the intent and becomes the
                    // source of the partner, location and contact used when saving.
                    this.oportunidade = itemString.Cast<Oportunidade>();
                    this.OportunidadeServico_ovTXT_Oportunidade.Text = this.oportunidade.Descricao;
                    // Setting localList to null makes the next location click reload locations for
                    // the newly chosen opportunity's partner instead of reusing the old partner's
                    // list.
                    this.localList = null;
                },
                () => DBNull.Value);
        }

        /// <summary>
        /// Picks the visit type and copies it straight into the shared visit record.
        /// </summary>
        private void OportunidadeServico_ovTXT_TipoAtendimento_Click(object sender, EventArgs e)
        {
            listTipoAtendimento =
                repTipoAtendimento.findTipoAtendimento();

            this.abreSeletorPopup(
                Resource.String.lblTipoAtendimento,
                this.listTipoAtendimento,
                sender as View,
                (s1, e1) =>
                {
                    Java.Lang.Object itemString = e1.Parent.GetItemAtPosition(e1.Position);
                    tipoAtendimento = itemString.Cast<TipoAtendimento>();
                    this.OportunidadeServico_ovTXT_TipoAtendimento.Text = tipoAtendimento.descricao;
                    // The id and description are both written, so the visit stays consistent even
                    // if it is saved without going back through the form.
                    RegraAtendimento.atendimento.idTipoAtendimento = tipoAtendimento.idTipoAtendimento;
                    RegraAtendimento.atendimento.tipo_atendimento_descricao = tipoAtendimento.descricao;

                    // Marks the visit as changed. On the update path Salvar saves the visit again
                    // only when this flag is set.
                    RegraAtendimento.atendimento.alterado = true;
                },
                () => DBNull.Value,
                null,
                (s2, e2) =>
                {
                    // Clearing resets only the local field. The type id and description already
                    // copied into the shared visit stay as they were.
                    tipoAtendimento = null;
                });
        }

        private void OportunidadeServico_ovTXT_Contato_Click(object sender, EventArgs e)
        {
            // Contacts belong to the opportunity's partner, so the list opens only once an
            // opportunity with a non-zero IDParceiro is known.
            if (oportunidade != null && oportunidade.IDParceiro != 0)
            {
                var contatos = new List<Contato>();
                contatos = _repContato.findContatos(oportunidade.IDParceiro);
                // The influence level is appended to each contact's name itself, so a contact
                // named N with level G shows as "N | G". The suffixed text is what gets stored on
                // the visit and compared in AlterouRegistro.
                contatos.ForEach(x => { x.nome = x.nome + " | " + x.grauinfluencia_descricao; });

                this.abreSeletorPopup(
                    Resource.String.lblcontato,
                    contatos,
                    sender as View,
                    (s1, e1) =>
                    {
                        Java.Lang.Object itemString = e1.Parent.GetItemAtPosition(e1.Position);
                        contato = itemString.Cast<Contato>();
                        OportunidadeServico_ovTXT_Contato.Text = contato.nome;
                        // Stores the displayed name on the shared visit and flags it as changed,
                        // as the type picker does.
                        RegraAtendimento.atendimento.contato = contato.nome;

                        RegraAtendimento.atendimento.alterado = true;
                    },
                    () => DBNull.Value);
            }
            else
                DCUtils.MostraMensagem(
                    GetString(Resource.String.Oportunidade),
                    string.Format(GetString(Resource.String.Orp_Prioridade), MobileContext.Instance.getNomenclaturaProdutor("Parceiro")),
                    DCMessagePosition.BOTTOM_LONG);
        }

        /// <summary>
        /// Locations are loaded once per opportunity on a background task and then reused; an empty
        /// result is loaded again on the next click.
        /// </summary>
        private async void OportunidadeServico_ovTXT_Local_Click(object sender, EventArgs e)
        {
            // Locations are tied to the opportunity's partner, so the click does nothing until an
            // opportunity is set.
            if (oportunidade == null)
                return;

            // localList starts as an empty list and is set to null when the opportunity changes,
            // so both cases trigger a load. ExecuteTask runs the query away from the UI thread,
            // and the popup opens after the await resumes.
            if (localList == null || localList.Count == 0)
                localList = await DroidUtils.ExecuteTask(() => repLocal.findLocaisPorParceiro(oportunidade.IDParceiro, true));

            this.abreSeletorPopup(
            GetString(Resource.String.lbl_lstlocal),
            localList,
            sender as View,
            (s1, e1) =>
            {
                Java.Lang.Object itemString = e1.Parent.GetItemAtPosition(e1.Position);
                // The picked location is shown here and, through the local field, reaches the
                // visit's address in GeraOuAlteraAtendimento.
                local = itemString.Cast<Local>();
                OportunidadeServico_ovTXT_Local.Text = local.descricao;
            },
            () => DBNull.Value,
            null,
            (s2, e2) =>
            {
                // The clear callback drops both the chosen location and its text.
                local = null;
                OportunidadeServico_ovTXT_Local.Text = null;
            });
        }

        /// <summary>
        /// The salvar.
        /// </summary>
        protected void Salvar()
        {
            // An existing service is updated in place, and the returned id is stored back on
            // servico. The visit is saved again only if a picker marked it as changed.
            if (servico.idServicoAtendimento.HasValue && servico.idServicoAtendimento != 0)
            {
                servico.idServicoAtendimento = this._repServicoAtendimento.updateServicoAtendimentoOportunidade(
                    this.IDOportunidadeHistorico,
                    servico.idServicoAtendimento.Value,
                    oportunidade.IDOportunidade,
                    servico.idServico,
                    OportunidadeServico_ovTXT_Tempo.Text,
                    OportunidadeServico_ovTXT_Descricao.Text,
                    servico.servico_descricao);

                if (RegraAtendimento.atendimento.alterado)
                {
                    GeraOuAlteraAtendimento(false);
                }
            }
            else
            {
                // A new service first creates the visit record. The service row is inserted only
                // when the returned visit id is non-zero; otherwise its id stays empty, and the
                // closing messages report an error.
                if (GeraOuAlteraAtendimento(true) != 0)
                    servico.idServicoAtendimento =
                        this._repServicoAtendimento.insertServicoAtendimentoOportunidade(
                            RegraAtendimento.atendimento.idAtendimento,
                            servico.idServico,
                            oportunidade.IDOportunidade,
                            oportunidade.IDLocal,
                            OportunidadeServico_ovTXT_Tempo.Text,
                            OportunidadeServico_ovTXT_Descricao.Text,
                            servico.servico_descricao);
            }
            // Counts images not marked excluido against the required number. When too few remain
            // it shows a message and returns. Any visit and service rows written above stay in
            // place, but no image changes are saved and no agenda is linked.
            if (servico.listServicoAtendimentoImagem.Where(x => !x.excluido).ToList().Count < servico.QuantidaDeImagemObrigatoria)
            {
                var msg = GetString(Resource.String.msgErroImagemQuantidade);
                DCUtils.MostraMensagem(GetString(Resource.String.lbllstservico), msg, DCMessagePosition.BOTTOM_LONG);
                return;
            }
            // Image rows need a service id to point to, so they are written only once the service
            // has one.
            if (servico.idServicoAtendimento.GetValueOrDefault() != 0 && (servico.listServicoAtendimentoImagem != null))
            {               
                // Only flagged images are touched. novo is checked first, then alterado, so the
                // delete branch is reached only by images flagged excluido alone.
                foreach (var _servImagem in servico.listServicoAtendimentoImagem.Where(x => x.alterado || x.novo || x.excluido))
                {
                    // New images receive the service id set just above, which ties them to this
                    // service before the insert.
                    _servImagem.idServicoAtendimento = servico.idServicoAtendimento;

                    if (_servImagem.novo)
                        this._repServicoAtendimento.insertServicoAtendimentoImagem(_servImagem.idServicoAtendimento.Value, _servImagem.ordem, _servImagem.imagem, _servImagem.observacao, _servImagem.imagemdestaque);
                    else if (_servImagem.alterado)
                        this._repServicoAtendimento.updateServicoAtendimentoImagem(_servImagem.idServicoAtendimentoImagem.Value, _servImagem.ordem, _servImagem.imagem, _servImagem.observacao, _servImagem.imagemdestaque, _servImagem.imagemNome);
                    else
                        this._repServicoAtendimento.deleteServicoAtendimentoImagem(_servImagem.idServicoAtendimentoImagem.Value);
                }
            }
            // A visit already tied to an agenda entry (idAgenda set and not -1) skips the
            // pending-agenda search and goes straight to FinalizaServico.
            if (RegraAtendimento.atendimento.idAgenda.HasValue && RegraAtendimento.atendimento.idAgenda != -1)
            {
                FinalizaServico();
                return;
            }

            // The day limit comes from configuration. A missing record or empty value gives 30,
            // and Convert.ToInt32 throws on text that is not a number.
            var limiteDias =
                this.configuracaoDAO.GetConfiguracao(
                    DCConfiguracao.AGENDA_LIMITEDIASVINCULARATENDIMENTO, null);
            var limite = limiteDias != null && !string.IsNullOrEmpty(limiteDias.valor)
                ? Convert.ToInt32(limiteDias.valor)
                : 30;

            // Finds the partner's pending agenda entries within limite days of the date typed in
            // the form. DateTime.Parse uses the current culture, the same one ToShortDateString
            // used to fill the field.
            var agendas =
                AgendaRepository.Instance.GetAgendasPendentesPorDias(
                    oportunidade.IDParceiro,
                    limite,
                    DateTime.Parse(OportunidadeServico_ovTXT_Data.Text));

            // Negative button of both confirmations below: the visit stays unlinked, then the
            // screen closes with a success message if the service got an id, or stays open with an
            // error message if not.
            EventHandler<Android.Content.DialogClickEventArgs> callVoltarAoMenu = (s, e) =>
            {
                if (servico.idServicoAtendimento.GetValueOrDefault() != 0)
                {
                    DCUtils.MostraMensagem(
                        GetString(Resource.String.Oportunidade),
                        GetString(Resource.String.msgOrpSucesso),
                        DCMessagePosition.BOTTOM_LONG);

                    this.Finish();
                }
                else
                {
                    DCUtils.MostraMensagem(
                        GetString(Resource.String.Oportunidade),
                        GetString(Resource.String.msgOrpErro),
                        DCMessagePosition.BOTTOM_SHORT);
                }
            };


            // With no pending entries the save finishes at once. With one, the user confirms
            // linking it. With several, a confirmation leads to a picker.
            switch (agendas.Count)
            {
                case 0:
                    FinalizaServico();
                    break;
                case 1:
                    EventHandler<Android.Content.DialogClickEventArgs> callAgendaUnica = (s, e) =>
                    {
                        // Linking sets the visit's agenda id, inserts the agenda-to-visit row,
                        // marks the agenda entry as done, and then finishes. The insert needs
                        // idAtendimento to be set already, which the save above does.
                        RegraAtendimento.atendimento.idAgenda = agendas[0].idAgenda;

                        AgendaRepository.Instance.insertAgendaAtendimento(
                            RegraAtendimento.atendimento.idAgenda.Value,
                            RegraAtendimento.atendimento.idAtendimento);

                        AgendaRepository.Instance.updateStatusAgendaRealizada(RegraAtendimento.atendimento.idAgenda.Value);

                        FinalizaServico();
                    };

                    // Asks whether to link the single pending entry; the message resource is
                    // passed by its numeric id.
                    this.abreConfirmacao(
                        Resource.String.dialogBoxOkTitle,
                        2131558759,
                        callAgendaUnica,
                        callVoltarAoMenu);
                    break;
                default:
                    // Positive answer for several entries: opens a picker over all of them with no
                    // anchor view and links the one chosen, in the same steps as the single case.
                    EventHandler<Android.Content.DialogClickEventArgs> call = (s, e) =>
                    {
                        EventHandler<AdapterView.ItemClickEventArgs> callPopupSeletor = (s1, e1) =>
                        {
                            Java.Lang.Object itemString = e1.Parent.GetItemAtPosition(e1.Position);
                            Agenda agenda = itemString.Cast<Agenda>();

                            RegraAtendimento.atendimento.idAgenda = agenda.idAgenda;

                            AgendaRepository.Instance.insertAgendaAtendimento(
                                RegraAtendimento.atendimento.idAgenda.Value,
                                RegraAtendimento.atendimento.idAtendimento);

                            AgendaRepository.Instance.updateStatusAgendaRealizada(RegraAtendimento.atendimento.idAgenda.Value);


                            FinalizaServico();

                            limpaJanela();
                        };
                        this.abreSeletorPopup(
                            Resource.String.lbl_ordem_servico_orp_agendas,
                            agendas,
                            null,
                            callPopupSeletor,
                            () => DBNull.Value);
                    };
                    this.abreConfirmacao(
                        Resource.String.dialogBoxOkTitle,
                        2131558758,
                        call,
                        callVoltarAoMenu);
                    break;
            }
        }

        /// <summary>
        /// Closes the save. When IsExibirAlertaAgenda_AtendimentoEOportunidade is set, it first
        /// asks whether to schedule again: yes closes this screen and opens AgendaActivity with the
        /// opportunity id as a string extra, and no gives the same success or error outcome as the
        /// plain path. Success means the service has a non-zero id.
        /// </summary>
        private void FinalizaServico()
        {
            if (IsExibirAlertaAgenda_AtendimentoEOportunidade)
            {
                abreConfirmacao(
                    Resource.String.dialogBoxOkTitle,
                    string.Format(GetString(Resource.String.msgOrpAoConcluirAgendarNovamenteAlerta), MobileContext.Instance.getNomenclaturaProdutorAT(GetString(Resource.String.lbl_oportunidade))),
                    (s, e) =>
                    {
                        // This screen finishes before the agenda screen is opened, so going back
                        // from the agenda does not return here.
                        Finish();

                        var activity = new Intent(this, typeof(AgendaActivity));
                        activity.PutExtra("IDOportunidade_Alerta", oportunidade.IDOportunidade.ToString());

                        DroidUtils.AbreActivity(activity, 0);
                    },
            (s, e) =>
                    {
                        if (servico.idServicoAtendimento.GetValueOrDefault() != 0)
                        {
                            DCUtils.MostraMensagem(
                        GetString(Resource.String.Oportunidade),
                        GetString(Resource.String.msgOrpSucesso),
                        DCMessagePosition.BOTTOM_LONG);

                            this.Finish();
                        }
                        else
                        {
                            DCUtils.MostraMensagem(
                                GetString(Resource.String.Oportunidade),
                                GetString(Resource.String.msgOrpErro),
                                DCMessagePosition.BOTTOM_SHORT);
                        }
                    }
                    );
            }
            else
            {
                // Without the alert, the result is reported directly. Only success closes the
                // screen; an error leaves the form open for another try.
                if (servico.idServicoAtendimento.GetValueOrDefault() != 0)
                {
                    DCUtils.MostraMensagem(
                GetString(Resource.String.Oportunidade),
                GetString(Resource.String.msgOrpSucesso),
                DCMessagePosition.BOTTOM_LONG);

                    this.Finish();
                }
                else
                {
                    DCUtils.MostraMensagem(
                        GetString(Resource.String.Oportunidade),
                        GetString(Resource.String.msgOrpErro),
                        DCMessagePosition.BOTTOM_SHORT);
                }

            }

        }

        /// <summary>
        /// The gera ou altera atendimento.
        /// </summary>
        /// <param name="novo">
        /// The novo.
        /// </param>
        /// <returns>
        /// The <see cref="decimal"/>.
        /// </returns>
        private decimal GeraOuAlteraAtendimento(bool novo)
        {
            // Fills the shared visit from the form and the opportunity, saves it through
            // RegraAtendimento.SalvarOuAtualizar with the novo flag, and returns the resulting
            // visit id. Salvar treats a return of 0 as failure. .Value needs the date text to
            // parse.
            RegraAtendimento.atendimento.dataInicio =
                OportunidadeServico_ovTXT_Data.Text.ParseDateTime().Value;

            RegraAtendimento.atendimento.horaInicio =
                OportunidadeServico_ovTXT_Hora.Text;

            // The partner and location always come from the opportunity, even when another
            // location was picked on screen.
            RegraAtendimento.atendimento.idParceiro = oportunidade.IDParceiro;
            RegraAtendimento.atendimento.idLocal = oportunidade.IDLocal;

            // When the opportunity has a location it overwrites local, so the picker's choice only
            // supplies the address when the opportunity has no IDLocal.
            if (oportunidade.IDLocal.HasValue)
                local = repLocal.GetPorID(oportunidade.IDLocal.Value);

            RegraAtendimento.atendimento.endereco = local?.endereco;

            // A contact picked on this screen wins; otherwise the opportunity's own contact name
            // is used.
            RegraAtendimento.atendimento.contato = contato != null ? contato.nome : oportunidade.NomeContato;
            // The branch and user come from the app-wide context, not from the form.
            RegraAtendimento.atendimento.idFilial = CRM.DAO.Contexto.Instance.IDFilial;
            RegraAtendimento.atendimento.idUsuario = CRM.DAO.Contexto.Instance.IDUsuario;

            RegraAtendimento.SalvarOuAtualizar(RegraAtendimento.atendimento, false, novo);
            return RegraAtendimento.atendimento.idAtendimento;
        }

        /// <summary>
        /// The preenche tela.
        /// </summary>
        protected void PreencheTela()
        {
            // An opportunity that is already set can't be changed here. Its pickers are disabled,
            // its fields are shown, and the date and time default to the context's current moment.
            if (this.oportunidade != null)
            {
                OportunidadeServico_ovTXT_Local.Enabled = false;
                OportunidadeServico_ovTXT_Oportunidade.Enabled = false;
                OportunidadeServico_ovTXT_Oportunidade.Text = this.oportunidade.Descricao;
                OportunidadeServico_ovTXT_Local.Text = this.oportunidade.NomeLocal;
                OportunidadeServico_ovTXT_Contato.Text = this.oportunidade.NomeContato;

                OportunidadeServico_ovTXT_Hora.Text = CRM.DAO.Contexto.Instance.DataHoraAtual.ToString("HH:mm");
                OportunidadeServico_ovTXT_Data.Text = CRM.DAO.Contexto.Instance.DataHoraAtual.ToShortDateString();
            }

            // For a stored service this block runs after the defaults above, so its saved type,
            // contact, time and date replace them. .Value requires a saved attendance date.
            if (servico.idServicoAtendimento.HasValue && servico.idServicoAtendimento != 0)
            {
                OportunidadeServico_ovTXT_TipoAtendimento.Text = servico.tipoatendimento_descricao;
                OportunidadeServico_ovTXT_Servico.Text = servico.servico_descricao;
                OportunidadeServico_ovTXT_Tempo.Text = servico.tempo;
                OportunidadeServico_ovTXT_Descricao.Text = servico.observacao;
                OportunidadeServico_ovTXT_Contato.Text = servico.contatoAtendimento;
                OportunidadeServico_ovTXT_Hora.Text = servico.horaAtendimento;
                OportunidadeServico_ovTXT_Data.Text = servico.dataAtendimento.Value.ToShortDateString();

                // Restores the service icon that would otherwise appear only after picking a
                // service.
                SetServicoIcone(servico.icone);
            }

            // Collects the form items under the root layout and prepares their validation.
            // ValidaServico later checks this same list.
            FormElements = el.ItensMenu(FindViewById<LinearLayout>(Resource.Id.oportunidadeServicoRoot));
            fv.PrepareValidation(FormElements);
        }

        /// <summary>
        /// The valida servico.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        protected bool ValidaServico()
        {
            // Form rules run first, then RegraAtendimento.ValidaImagens checks images on the
            // shared visit. Either failure blocks the save.
            if (!fv.Validate(FormElements))
                return false;

            if (!RegraAtendimento.ValidaImagens())
            {
                // Only the message part of the tuple is used.
                var validacao = Tuple.Create(false, GetString(Resource.String.msgErroImagemQuantidade));

                DCUtils.MostraMensagem(string.Empty, validacao.Item2, DCMessagePosition.BOTTOM_LONG);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the servico icone.
        /// </summary>
        /// <param name="icone">
        /// The icone.
        /// </param>
        protected void SetServicoIcone(string icone)
        {
            // -2 is Android's WRAP_CONTENT for width and height; the margins are in pixels.
            var lp = new LinearLayout.LayoutParams(-2, -2)
                         {
                             TopMargin = 3, 
                             RightMargin = 5, 
                             Gravity = GravityFlags.Center
                         };

            TextView txticone = FindViewById<TextView>(Resource.Id.OportunidadeServico_ovTXT_IconeServico);
            txticone.LayoutParameters = lp;
            txticone.TextSize = 30;
            txticone.SetTextColor(Android.Graphics.Color.Black);
            // The icon name is mapped to a glyph that renders only with the icon font set below.
            txticone.Text = FAUtil.GetCheatSheet(icone);
            txticone.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
        }

        /// <summary>
        /// The back key acts only when the save item is enabled, and otherwise does nothing. It
        /// reads menu, so it relies on OnCreateOptionsMenu having run.
        /// </summary>
        public override void OnBackPressed()
        {
            if (menu.FindItem(Resource.Id.Salvar_SalvarMaisMenu).IsEnabled)
            {
                // && binds tighter than ||, so this reads (visit not null and AlterouRegistro())
                // or RegraAtendimento.AlterouRegistros().
                if (RegraAtendimento.atendimento != null && AlterouRegistro() || RegraAtendimento.AlterouRegistros())
                {
                    // With changes pending, yes validates and saves (save's own flow closes the
                    // screen), while no discards the shared state and leaves.
                    abreConfirmacao(
                        Resource.String.dialogBoxOkTitle,
                        GetString(Resource.String.msgAlerta_CancelarEdicao_SemImagem),
                        (sender, args) =>
                        {
                            if (ValidaServico())
                                Salvar();
                        },
                        (sender, args) =>
                        {
                            // The shared static state is cleared before leaving, so the next
                            // screen using RegraAtendimento does not see this edit.
                            RegraAtendimento.LimparMemoria();
                            base.OnBackPressed();

                            SetResult(Result.Canceled);
                        });
                }
                else
                {
                    RegraAtendimento.LimparMemoria();
                    base.OnBackPressed();

                    SetResult(Result.Canceled);
                }
            }
        }

        /// <summary>
        /// A missing visit, one without an id, or one marked novo counts as changed. Otherwise the
        /// stored visit is loaded through servico.idAtendimento and compared field by field, and
        /// the first difference returns true.
        /// </summary>
        private bool AlterouRegistro()
        {
            if(RegraAtendimento.atendimento == null || RegraAtendimento.atendimento.idAtendimento == 0 || RegraAtendimento.atendimento.novo)
                return true; // Inserindo Item

            var Atendimento = repAtendimento.GetPorID((long) servico.idAtendimento);

            // Compares the parsed form date with the stored start date; a text that fails to parse
            // is treated as a change.
            if (!OportunidadeServico_ovTXT_Data.Text.ParseDateTime().Equals(Atendimento.dataInicio))
                return true;
            if (!OportunidadeServico_ovTXT_Hora.Text.Trim().Equals(Atendimento.horaInicio ?? string.Empty))
                return true;

            // The contact is checked both by its text and by the picked contact's name, whose text
            // includes the influence suffix added by the picker.
            if (!OportunidadeServico_ovTXT_Contato.Text.Trim().Equals(Atendimento.contato ?? string.Empty))
                return true;
            if (contato == null && !string.IsNullOrEmpty(Atendimento.contato))
                return true;
            if (contato != null && Atendimento.contato != contato.nome)
                return true;

            // No type picked on screen while the stored visit has one counts as a change, as does
            // a picked type with a different id.
            if (tipoAtendimento == null && Atendimento.idTipoAtendimento != null)
                return true;
            if (tipoAtendimento != null && Atendimento.idTipoAtendimento.GetValueOrDefault() != tipoAtendimento.idTipoAtendimento)
                return true;

            if (servico == null && Atendimento.listServicoAtendimento.Count > 0)
                return true;
            // string.Equals returns false for a null argument, so a null stored duration or
            // description counts as a change.
            if (!OportunidadeServico_ovTXT_Tempo.Text.Trim().Equals(Atendimento.duracao))
                return true;
            if (!OportunidadeServico_ovTXT_Descricao.Text.Trim().Equals(Atendimento.descricao))
                return true;

            return false;
        }
    }
}
