/*
 * Shows one partner's full record as a read-only screen, loaded from the "idParceiro" intent
 * extra. OnCreate sets the layout and title, then awaits init, which loads the partner through
 * ParceiroBO into the static parceiro field and calls DadosParceiro. DadosParceiro fills the fixed
 * header labels, shows either the natural-person or the legal-entity section, then calls one
 * Preenche method per related list. Each Preenche method appends rows to its own TableLayout
 * through AdicionaLinha, AdicionaDivisao and AdicionaInformacoesDeMapa, so they must run only
 * after parceiro is loaded and the layout is set. Tapping a value can open the dialer, an email
 * composer, a full-observation dialog or a map screen, and the options menu opens the PDF screen.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Util;
using Android.Net;
using Android.Runtime;
using Android.Graphics.Drawables;
using Android.Graphics;

using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils;
using Java.Text;
using DialogInterface = Android.Content.IDialogInterface;
using CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral;
namespace com.pelnedex.crm.activities.informacoesparceiro {
    /// <summary>
    /// Declaring Orientation and ScreenSize as handled configuration changes keeps Android from
    /// recreating the activity on rotation. OnCreate and the async load therefore do not run again,
    /// and the rows built at runtime stay on screen.
    /// </summary>
    [Activity(Label = "InformacoesDoParceiroActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class InformacoesDoParceiroActivity : CRMActivity
    {
        /// <summary>
        /// Business object used once in init to load the partner by id. It is created with two null
        /// constructor arguments.
        /// </summary>
        ParceiroBO ParceiroBO = new ParceiroBO(null, null);

        /// <summary>
        /// Parsed from the "idParceiro" string extra in init. It stays 0 when the extra is missing
        /// or empty.
        /// </summary>
        long IDParceiro;
        /// <summary>
        /// Static, so it outlives this activity and is shared by every instance. Each successful
        /// load overwrites it, and every fill method reads it instead of taking a parameter. When
        /// the extra is missing, init leaves it untouched and DadosParceiro is not called.
        /// </summary>
        public static Parceiro parceiro;
        /// <summary>
        /// Holds the menu passed to OnCreateOptionsMenu after the MenuInformacoesDoParceiro
        /// resource is inflated into it.
        /// </summary>
        private IMenu menu;

        /// <summary>
        /// Number format obtained with argument 2 and passed as the IFormatProvider when areas and
        /// weights are printed (area total, plot area, herd weight, crop plan area).
        /// </summary>
        public System.Globalization.NumberFormatInfo MascaraNumerica = DCConfiguracoesMascaraNumerica.GetNumberFormatter(2);

        /// <summary>
        /// Only CurrencySymbol and NumberDecimalDigits are read from this format. Money is printed
        /// as symbol, a space, then the value with the "F{digits}" format, for example digits 2 and
        /// 1500 give "1500.00". That ToString call passes no provider, so the decimal separator
        /// comes from the current culture.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetaria = global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter(true, (global::com.pelnedex.crm.arquitetura.cm.geral.Moeda) null);



        /// <summary>
        /// Passes fixed arguments to the CRMActivity base constructor. No other setup happens here,
        /// because views only exist after SetContentView in OnCreate.
        /// </summary>
        public InformacoesDoParceiroActivity() : base(-1, "", true, false) { }

        // Identificadores dos containers
        TableLayout Container_Cliente { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_Cliente); } }
        /// <summary>
        /// Its text is replaced in init with the configured client naming returned by MobileContext
        /// for the "clientes" string.
        /// </summary>
        TextView Container_Cliente_Titulo { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_Cliente); } }

        /// <summary>
        /// Each accessor calls FindViewById on every use instead of caching the view. They only
        /// resolve after SetContentView(Resource.Layout.InformacoesParceiro) in OnCreate.
        /// </summary>
        TextView ovLBL_NomeParceiro { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_NomeParceiro); } }
        TextView ovLBL_DescricaoParceiro { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_DescricaoParceiro); } }
        /// <summary>
        /// Filled with the natural-person text when tipoPessoa is 1 and with the legal-entity text
        /// for any other value.
        /// </summary>
        TextView ovLBL_TipoPessoa { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_TipoPessoa); } }
        /// <summary>
        /// Shows the TXT_ATIVO value only when parceiro.ativo equals 1. Any other value shows
        /// TXT_INATIVO.
        /// </summary>
        TextView ovLBL_Status { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_Status); } }

        /// <summary>
        /// Hidden in DadosParceiro when the partner has no idLocalPadrao. Otherwise its three
        /// labels are filled from parceiro.localpadrao.
        /// </summary>
        TableLayout Container_LocalPadrao { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_LocalPadrao); } }
        TextView ovLBL_LocalPadrao { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_LocalPadrao); } }
        TextView ovLBL_Endereco { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_Endereco); } }
        TextView ovLBL_Cidade { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_Cidade); } }

        /// <summary>
        /// Made visible only for partners whose tipoPessoa is not 1 and who have a pessoaJuridica.
        /// The natural-person branch hides it.
        /// </summary>
        TableLayout Container_PJ { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_PJ); } }
        TextView ovLBL_PJ_CNPJ { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PJ_CNPJ); } }
        /// <summary>
        /// Its caption is overwritten at runtime with "RUC", "RFC" or "CNPJ", depending on the
        /// ATIVAR_RUC configuration.
        /// </summary>
        TextView Label_CNPJ { get { return this.FindViewById<TextView>(Resource.Id.Label_CNPJ); } }
        TextView ovLBL_PJ_DataFundacao { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PJ_DataFundacao); } }
        TextView ovLBL_PJ_NumFuncionarios { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PJ_NumeroFuncionarios); } }

        /// <summary>
        /// Shown and filled only when tipoPessoa is 1. The legal-entity branch sets it to Gone.
        /// </summary>
        TableLayout Container_PF { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_PF); } }
        TextView ovLBL_PF_CPF { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_CPF); } }
        /// <summary>
        /// Its caption is overwritten at runtime with "RUC", "RFC" or "CPF", depending on the
        /// ATIVAR_RUC configuration.
        /// </summary>
        TextView Label_CPF { get { return this.FindViewById<TextView>(Resource.Id.Label_CPF); } }
        TextView ovLBL_PF_Sexo { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_Sexo); } }
        TextView ovLBL_PF_EstadoCivil { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_EstadoCivil); } }
        TextView ovLBL_PF_OrigemCadastro { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_OrigemCadastro); } }
        TextView ovLBL_PF_Cidade { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_Cidade); } }
        TextView ovLBL_PF_Nacionalidade { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_Nacionalidade); } }
        TextView ovLBL_PF_DataNascimento { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_DataNascimento); } }
        TextView ovLBL_PF_PessoaPubExp { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_PessoaPubExp); } }
        TextView ovLBL_PF_CedulaIdentidade { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_CedulaIdentidade); } }
        /// <summary>
        /// Together with the mobile-phone label below, it is painted blue in DadosParceiro and
        /// given TelefoneClick, so tapping it dials the text it shows.
        /// </summary>
        TextView ovLBL_PF_TelefoneTrabalho { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_TelefoneTrabalho); } }
        TextView ovLBL_PF_TelefoneCelular { get { return this.FindViewById<TextView>(Resource.Id.ovLBL_PF_TelefoneCelular); } }

        /// <summary>
        /// These containers receive rows built in code. Nothing clears them first, so rows are only
        /// ever appended to what the layout already holds.
        /// </summary>
        TableLayout Container_Contatos { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_Contatos); } }
        TableLayout Container_Locais { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_Locais); } }
        TableLayout Container_Socios { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_Socios); } }
        TableLayout Container_TipoParceiro { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_TipoParceiro); } }
        TableLayout Container_Bens { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_Bens); } }
        TableLayout Container_Receitas { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_Receitas); } }
        TableLayout Container_Referencias { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_Referencias); } }
        TableLayout Container_PlanoSafra { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_PlanoSafra); } }
        TableLayout Container_Obras { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_Obras); } }
        TableLayout Container_Maquinarios { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_Maquinarios); } }
        TableLayout Container_Fornecedores { get { return this.FindViewById<TableLayout>(Resource.Id.ovTABLE_Fornecedores); } }


        private LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.ovMensagemVazia);

        /// <summary>
        /// async void: OnCreate returns to Android at the await on init, and the loading dialog
        /// covers the screen while the data arrives. Exceptions from loading are caught inside
        /// init, not here.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
           
            base.OnCreate(bundle);

            // When FechandoActivity() reports true, OnCreate stops before the layout is set, so
            // none of the FindViewById accessors would resolve afterwards.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.InformacoesParceiro);

            // The FichaCompletaSubtitle resource is used as a format string whose placeholder is
            // filled with the client naming from MobileContext. Both strings are read through
            // Start.currentActivity rather than this activity.
            Title = string.Format(Start.currentActivity.GetString(Resource.String.FichaCompletaSubtitle), MobileContext.Instance.getNomenclaturaProdutor(Start.currentActivity.GetString(Resource.String.clientes)));

            // Awaited last, so the layout already exists when init starts touching views.
            await init();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false without inflating means no options menu is shown for an activity
            // that is closing.
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.MenuInformacoesDoParceiro, menu);
            this.menu = menu;
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
          
            // The PDF action opens InformacoesDoParceiroPDFActivity through
            // DroidUtils.AbreActivity with an intent that carries no extras.
            if (item.ItemId == Resource.Id.G_GerarPDF)
            {
                DroidUtils.AbreActivity(new Intent(this, typeof(InformacoesDoParceiroPDFActivity)));
            }
            // Every item, including the PDF one after it has been handled, is also passed on to
            // the base implementation, and its result is returned.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Shows a loader, loads the partner named by the intent extra and fills the screen. A
        /// try/finally guarantees the loader is dismissed even when loading or filling throws.
        /// </summary>
        private async System.Threading.Tasks.Task init()
        {
            // The progress dialog is created with the icloader drawable and shown before any work
            // starts, so the user sees it during the awaited load.
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.icloader);
            tpd.Show();
            try
            {

                // The title label is set before the extra is checked, so it is filled even when no
                // partner is loaded.
                Container_Cliente_Titulo.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.clientes));
                // A missing or empty extra skips loading entirely. The screen then keeps whatever
                // the layout defines, with no rows added.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("idParceiro")))
                {
                    // Convert.ToInt64 turns "42" into 42. Non-numeric text throws FormatException,
                    // and text beyond the long range throws OverflowException. Both are caught
                    // below and shown as a message.
                    IDParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
                    // Awaited so that DadosParceiro runs only after the static parceiro holds the
                    // loaded partner.
                    parceiro = await ParceiroBO.CarregaInformacoesParceiro(IDParceiro);
                    DadosParceiro();
                }
            }
            catch(Exception ex)
            {
                // Any failure, whether in parsing, loading or filling the views, is reported with
                // an empty title and the exception's message at the top of the screen. The screen
                // is left partly filled.
                DCUtils.MostraMensagem("", ex.Message, global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.TOP);
            }
            finally
            {
                // Runs on success, failure and early return alike, so the loader never stays on
                // screen.
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Fills the header, the default-location block and one of the person sections, then
        /// delegates each related list to its own Preenche method. It assumes parceiro is already
        /// loaded.
        /// </summary>
        private void DadosParceiro()
        {
            // Sex code for the masculine text. In the mapping below, 1 gives masculine, 0 gives
            // feminine and any other value gives an empty label.
            Int32 fs = 1; 

            ovLBL_NomeParceiro.Text = parceiro.nome; // Nome do parceiro
            ovLBL_DescricaoParceiro.Text = parceiro.Descricao; // Descrição do parceiro
            // Only the value 1 selects the natural-person text. 0, 2 or any other value shows the
            // legal-entity text.
            ovLBL_TipoPessoa.Text = parceiro.tipoPessoa == 1? Drarator.Commom.TZ.TXT_PESSOAFISICA(): Drarator.Commom.TZ.TXT_PESSOAJURIDICA(); // Tipo da pessoa
            ovLBL_Status.Text = parceiro.ativo == 1 ? Drarator.Commom.TZ.TXT_ATIVO() : Drarator.Commom.TZ.TXT_INATIVO(); // Status do parceiro


            //Local Padrão - Verifica se é para ocultar o container
            if (parceiro.idLocalPadrao != null)
            {
                // The null-conditional operator means a missing localpadrao assigns null instead
                // of throwing, even though idLocalPadrao is set.
                ovLBL_LocalPadrao.Text = parceiro.localpadrao?.Descricao; // Descrição do Local
                ovLBL_Endereco.Text = parceiro.localpadrao?.Endereco;
                // The city is written only when a city entity exists. Otherwise ovLBL_Cidade keeps
                // its layout text.
                if(parceiro.localpadrao?.CidadeEntidade != null)
                {
                    ovLBL_Cidade.Text = parceiro.localpadrao?.CidadeEntidade.Descricao;
                }
            }
            else
            {
                // Without a default-location id, the whole default-location table is removed from
                // the layout flow.
                Container_LocalPadrao.Visibility = ViewStates.Gone;
            }

            //Dados Pessoais - Preenche com base no tipo de pessoa
            string valorConfiguracao = string.Empty;
            // Natural-person branch. The identifier caption is resolved first, then the PF section
            // is shown and filled, and the PJ section is hidden.
            if (parceiro.tipoPessoa == 1)
            {
                //Buscando o valor da configuração para definição do nome do campo identificador da PF
                try
                {
                    // Mapping of the ATIVAR_RUC configuration: value "1" gives "RUC" and "2" gives
                    // "RFC". Any other value or a missing configuration gives "CPF". The catch
                    // below also gives "CPF" if reading the configuration throws.
                    Configuracao confRucRfc = new ConfiguracoesBO(null, null).GetConfiguracao(CRM.DAO.utils.DCConfiguracao.ATIVAR_RUC);
                    if (confRucRfc?.Valor == "1")
                    {
                        valorConfiguracao = "RUC";
                    }
                    else if (confRucRfc?.Valor == "2")
                    {
                        valorConfiguracao = "RFC";
                    }
                    else
                    {
                        valorConfiguracao = "CPF";
                    }
                }
                catch
                {
                    // Any exception while reading the configuration falls back to the CPF caption,
                    // so the screen still renders.
                    valorConfiguracao = "CPF";
                }

                // Both visibilities are set explicitly, so only the natural-person section shows
                // whatever the layout defaults are.
                Container_PF.Visibility = ViewStates.Visible;
                Container_PJ.Visibility = ViewStates.Gone;
                // The document number goes in the value, while Label_CPF shows the caption chosen
                // above.
                ovLBL_PF_CPF.Text = parceiro.pessoaFisica.cpf; // CPF da Pessoa Física
                Label_CPF.Text = valorConfiguracao;
                // Trace: sexo 1 equals fs and shows the masculine text, sexo 0 shows the feminine
                // text, and sexo 5 or null shows "".
                ovLBL_PF_Sexo.Text = parceiro.pessoaFisica.sexo == fs ? Drarator.Commom.TZ.TXT_SEXO_MASCULINO_PESSOA() : parceiro.pessoaFisica.sexo == 0 ? Drarator.Commom.TZ.TXT_SEXO_FEMININO_PESSOA() : ""; // Sexo da pessoa
                ovLBL_PF_EstadoCivil.Text = parceiro.pessoaFisica.estadoCivil; // Estado Civil da pessoa
                ovLBL_PF_OrigemCadastro.Text = parceiro.pessoaFisica.TipoOrigemClienteOportunidade; // Origem do cadastro da pessoa Física

                //Informações de nascimento da pessoa Física...
                ovLBL_PF_Cidade.Text = parceiro.pessoaFisica.cidadeNascimento + " - " + parceiro.pessoaFisica.UFNascimento; // Cidade da pessoa
                ovLBL_PF_Nacionalidade.Text = parceiro.pessoaFisica.paisNacionalidade; // Nacionalidade da Pessoa
                // A null birth date assigns null. Otherwise the date is shown with
                // ToShortDateString in the current culture's short pattern.
                ovLBL_PF_DataNascimento.Text = parceiro.pessoaFisica.datanascimento == null ? null : parceiro.pessoaFisica.datanascimento.Value.ToShortDateString(); // Data de nascimento da pessoa
                // Only the value 1 shows the "yes" text. Every other value, including 0 or null,
                // shows "no".
                ovLBL_PF_PessoaPubExp.Text = parceiro.pessoaFisica.PessoaPoliticamenteExposta == 1 ? Drarator.Commom.TZ.TXT_SIM() : Drarator.Commom.TZ.TXT_NAO(); // ENUM: SIM OU NÃO

                ovLBL_PF_CedulaIdentidade.Text = parceiro.pessoaFisica.rg; // Número da cédula de identidade

                ovLBL_PF_TelefoneTrabalho.Text = parceiro.pessoaFisica.foneTrabalho; // Telefone de trabalho da pessoa física
                ovLBL_PF_TelefoneCelular.Text = parceiro.pessoaFisica.celular; // Telefone celular da pessoa física
                // Blue marks the two phone labels as tappable, in the same way AdicionaLinha marks
                // rows created with DestacaCor.
                ovLBL_PF_TelefoneTrabalho.SetTextColor(Android.Graphics.Color.Blue);
                ovLBL_PF_TelefoneCelular.SetTextColor(Android.Graphics.Color.Blue);
                // Each run of DadosParceiro adds another handler. The handler dials whatever text
                // the label shows when it is tapped.
                ovLBL_PF_TelefoneTrabalho.Click += TelefoneClick;
                ovLBL_PF_TelefoneCelular.Click += TelefoneClick;
            }
            else
            {
                //Buscando o valor da configuração para definição do nome do campo identificador da PJ
                try
                {
                    // Same ATIVAR_RUC mapping as the natural-person branch ("1" gives RUC, "2"
                    // gives RFC), except that the fallback for other values, a missing
                    // configuration or an exception is "CNPJ".
                    Configuracao confRucRfc = new ConfiguracoesBO(null, null).GetConfiguracao(CRM.DAO.utils.DCConfiguracao.ATIVAR_RUC);
                    if (confRucRfc?.Valor == "1")
                    {
                        valorConfiguracao = "RUC";
                    }
                    else if (confRucRfc?.Valor == "2")
                    {
                        valorConfiguracao = "RFC";
                    }
                    else
                    {
                        valorConfiguracao = "CNPJ";
                    }
                }
                catch
                {
                    valorConfiguracao = "CNPJ";
                }

                // A legal-entity partner without pessoaJuridica shows the TemParceiroDesatualizado
                // message and finishes the activity. The return skips every related list, so no
                // rows are built.
                if (parceiro.pessoaJuridica == null)
                {
                    DCUtils.MostraMensagem(string.Empty,Resource.String.TemParceiroDesatualizado , global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.TOP);
                    Finish();
                    return;
                }
                else
                {
                    // Only the legal-entity section is visible from here on.
                    Container_PF.Visibility = ViewStates.Gone;
                    Container_PJ.Visibility = ViewStates.Visible;
                    ovLBL_PJ_CNPJ.Text = parceiro.pessoaJuridica.cnpj; // CNPJ da Pessoa Jurídica
                    // Shows the identifier caption resolved from configuration beside the number
                    // read from pessoaJuridica.cnpj.
                    Label_CNPJ.Text = valorConfiguracao;
                    // A null foundation date shows "". Otherwise it is shown as a short date in
                    // the current culture.
                    ovLBL_PJ_DataFundacao.Text = parceiro.pessoaJuridica.dataFundacao == null ? "" : parceiro.pessoaJuridica.dataFundacao.Value.ToShortDateString(); // Data de fundação da pessoa Jurídica
                    // A null employee count shows "". Otherwise it is shown with ToString, for
                    // example 35 gives "35".
                    ovLBL_PJ_NumFuncionarios.Text = parceiro.pessoaJuridica.numeroFuncionarios == null ? "" : parceiro.pessoaJuridica.numeroFuncionarios.ToString(); // Qtd de Funcionários da Pessoa Jurídica
                }
            }

            //---------------------Busca as informaçoes relacionadas ao parceiro ---------------------//

            PreencheContatos(Container_Contatos);
            // Each call writes into its own TableLayout, so the on-screen order of the blocks
            // comes from the layout, not from this sequence.
            PreencheLocais(Container_Locais);

            // Unlike contacts and locations, this method and the ones that follow set their
            // container to Gone when their list is null or empty.
            PreencheSocios(Container_Socios);
            PreencheTipoParceiro(Container_TipoParceiro);
            PreencheBens(Container_Bens);
            PreencheReceitas(Container_Receitas);
            PreencheReferencias(Container_Referencias);
            PreenchePlanoSafra(Container_PlanoSafra);
            PreencheObras(Container_Obras);
            PreencheMaquinarios(Container_Maquinarios);
            PreencheFornecedores(Container_Fornecedores);
        }

        #region Preenchimento dos informações - relacionadas

        /// <summary>
        /// Lista todos os contatos do parceiro, exibindo: Nome, Email, Telefone e Celular
        /// </summary>
        /// <param name="Container"></param>
        private void PreencheContatos(TableLayout Container)
        {
            // Null or empty contacts add no rows and leave the container visible. Each contact
            // adds a name header (label padding 10), a divider, blue tappable email, phone and
            // mobile rows, another divider and a spacer.
            if (parceiro.listContato != null && parceiro.listContato.Count > 0)
            {
                AdicionaDivisao(Container);
                foreach (Contato item in parceiro.listContato)
                {
                    // A null Text makes AdicionaLinha create only the label cell, which turns the
                    // name into a section header.
                    AdicionaLinha(Container, item.nome ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);
                    AdicionaDivisao(Container);
                    // Email_Click reads the shown text as the recipient, and "" is shown when the
                    // contact has no email.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_EMAIL(), item.email ?? "", Resource.Style.InformacoesParceiro_CampoValor, CampoEmail: true, DestacaCor: true);
                    // Together with the mobile row, it gets TelefoneClick, so tapping either one
                    // dials the displayed number.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_TELEFONE(), item.telefone ?? "", Resource.Style.InformacoesParceiro_CampoValor, CampoTelefone: true, DestacaCor: true);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_CELULAR(), item.celular ?? "", Resource.Style.InformacoesParceiro_CampoValor, CampoTelefone: true, DestacaCor: true);
                   
                    AdicionaDivisao(Container);
                    // Spacer row: an empty label whose height is set to 10 by SetMinHeigth, with
                    // no value cell.
                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                }
            }

        }

        /// <summary>
        /// Lista todos os locais relacionados ao parceiro, com: Descrição, Cidade, Email, Telefone, Observação, Restrições, Informações geográficas e Propriedades
        /// e para cada propriedade lista: Descrição, Tipo, Area Total, dados por talhão e Tipo animal, informações sobre áreas e rebanho
        /// </summary>
        /// <param name="Container"></param>
        private void PreencheLocais(TableLayout Container)
        {
            // Each location writes a header, contact rows, a truncated observation, a coordinates
            // row with a map icon, then optional restriction and property blocks. Properties nest
            // their plots and herd inspections, and deeper levels use larger left padding (30, 40,
            // 50, 60).
            if (parceiro.listLocal != null && parceiro.listLocal.Count > 0)
            {
                AdicionaDivisao(Container);
                foreach (Local local in parceiro.listLocal)
                {
                    AdicionaLinha(Container, local.Descricao ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);

                    AdicionaDivisao(Container);
                    // The city and state are joined with " /", for example "Londrina /PR". With no
                    // city entity, both parts are null and the value becomes " /".
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_CIDADE(), local.CidadeEntidade?.Descricao + " /" + local.CidadeEntidade?.UnidadefederativaEntidade?.Sigla, Resource.Style.InformacoesParceiro_CampoValor);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_EMAIL(), local.Email ?? "", Resource.Style.InformacoesParceiro_CampoValor, CampoEmail: true, DestacaCor: true);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_TELEFONE(), local.Telefone ?? "", Resource.Style.InformacoesParceiro_CampoValor, CampoTelefone: true, DestacaCor: true);
                    // The CNPJ row is added for every location and shows "" when local.CNPJ is
                    // null.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_CNPJ(), local.CNPJ ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // A null observation is treated as "", so the length test below never sees
                    // null.
                    string obs = local.Observacao ?? "";
                    // Only text longer than 15 characters is shortened. Text of exactly 15
                    // characters is shown whole in a plain, non-clickable row.
                    if (obs.Length> 15)
                    {
                        // Example: a 20-character note keeps its first 15 characters, followed by
                        // "... " and the ver_mais string.
                        obs = obs.Substring(0, 15);
                        obs += "... " + GetString(Resource.String.ver_mais);
                        // The row shows the shortened text, but obs passes the full observation,
                        // which Observacao_Click shows in a dialog when the blue value is tapped.
                        AdicionaLinha(Container, Drarator.Commom.TZ.TXT_OBSERVACAO(), obs, Resource.Style.InformacoesParceiro_CampoValor, CampoObservacao:true, obs: local.Observacao??"", DestacaCor: true);
                    }
                    else
                    {
                        AdicionaLinha(Container, Drarator.Commom.TZ.TXT_OBSERVACAO(), local.Observacao ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    }
                    
                    // Null coordinates become "", which makes the map icon's click do nothing.
                    AdicionaInformacoesDeMapa(Container, local.Latitude ?? "", local.Longitude ?? "", Resource.Style.InformacoesParceiro_CampoValor);

                    AdicionaDivisao(Container);
                    // Restriction block: a spacer, a header in the ResumoValor style, a divider,
                    // one value-only row per restriction, then a closing divider.
                    if (local.ListaLocalTipoRestricao != null && local.ListaLocalTipoRestricao.Count > 0)
                    {
                        AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth:true);
                        AdicionaLinha(Container, Drarator.Commom.TZ.TXT_RESTRICOESDOLOCAL(), null, Resource.Style.InformacoesParceiro_ResumoValor, padding_left_LBL: 30);
                        AdicionaDivisao(Container);
                        foreach (LocalTipoRestricao localTipoRestricao in local.ListaLocalTipoRestricao)
                        {
                            // A null label leaves only the value cell, and padding_left_TXT 40
                            // indents the description under the header.
                            AdicionaLinha(Container, null, localTipoRestricao.DescricaoTipoRestricaoParceiro ?? "", Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 0, padding_left_TXT: 40);
                        }
                        AdicionaDivisao(Container);
                    }
                    
                    // Property block: each linked property lists its type and total area, then its
                    // plots and herd inspections when those lists are non-empty.
                    if(local.listVinculoImobiliario != null && local.listVinculoImobiliario.Count > 0)
                    {
                        AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                        AdicionaLinha(Container, Drarator.Commom.TZ.TXT_PROPRIEDADES(), null, Resource.Style.InformacoesParceiro_ResumoValor);
                        AdicionaDivisao(Container);

                        foreach (Vinculoimobiliario propriedade in local.listVinculoImobiliario)
                        {
                            // The property name becomes a label-only header indented by 30.
                            AdicionaLinha(Container, propriedade.PropriedadeEntidade.descricao ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 30);
                            AdicionaDivisao(Container);
                            // A property with no PosseEntidade is shown as leased (TXT_ARRENDADA).
                            // Any possession record shows the propria string.
                            AdicionaLinha(Container, Drarator.Commom.TZ.TXT_TIPO(), propriedade.PropriedadeEntidade.PosseEntidade == null ? Drarator.Commom.TZ.TXT_ARRENDADA() : GetString(Resource.String.propria), Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 40);
                            // A null total area shows "". Otherwise it is formatted with
                            // MascaraNumerica.
                            AdicionaLinha(Container, Drarator.Commom.TZ.TXT_AREA_TOTAL(), propriedade.PropriedadeEntidade.areaTotal?.ToString(MascaraNumerica) ?? "", Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 40);

                            AdicionaDivisao(Container);
                            if (propriedade.PropriedadeEntidade.ListaTalhaoFisico != null && propriedade.PropriedadeEntidade.ListaTalhaoFisico.Count > 0)
                            {
                                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                                AdicionaLinha(Container, Drarator.Commom.TZ.TXT_AREAS(), null, Resource.Style.InformacoesParceiro_ResumoValor, padding_left_LBL: 50);
                                AdicionaDivisao(Container);
                                foreach (Talhaofisico Talhao in propriedade.PropriedadeEntidade.ListaTalhaoFisico)
                                {
                                    // Only the text before the first '-' is kept, so "Norte-01"
                                    // shows "Norte". A name without a hyphen is shown whole.
                                    AdicionaLinha(Container, Talhao.Nome.Split('-')[0] ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 60);
                                    AdicionaDivisao(Container);
                                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_AREA_TIPO(), Talhao.TipoDeAreaDescricao ?? "", Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 60);
                                    // The area is formatted with MascaraNumerica and followed by a
                                    // space and the unit abbreviation held in
                                    // siglaUnidadeDeMedida.
                                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_AREA(), Talhao.Area.ToString(MascaraNumerica) + " " + Talhao.siglaUnidadeDeMedida, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 60);
                                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_CULTIVAVEL(), Talhao.CultivavelDescricao, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 60);
                                    AdicionaDivisao(Container);
                                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                                }
                            }


                            // Herd block: one group per dairy-herd inspection, showing the animal
                            // type as header, then the animal count and weight.
                            if (propriedade.PropriedadeEntidade.ListaVistoriaRebanhoLeiteiro != null && propriedade.PropriedadeEntidade.ListaVistoriaRebanhoLeiteiro.Count > 0)
                            {
                                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                                AdicionaLinha(Container, Drarator.Commom.TZ.TXT_REBANHO(), null, Resource.Style.InformacoesParceiro_ResumoValor, padding_left_LBL: 50);
                                AdicionaDivisao(Container);
                                foreach (Vistoriarebanholeiteiro vistoria in propriedade.PropriedadeEntidade.ListaVistoriaRebanhoLeiteiro)
                                {
                                    AdicionaLinha(Container, vistoria.Descricao_TipoAnimal ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 60);
                                    AdicionaDivisao(Container);
                                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_N_ANIMAIS(), vistoria.N_Animais.ToString() ?? "", Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 60);
                                    // The weight is formatted with MascaraNumerica.
                                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_REBANHO_PESOUNIDADEANIMAL(), vistoria.Peso_Total.ToString(MascaraNumerica) ?? "", Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 60);
                                    AdicionaDivisao(Container);
                                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                                }
                            }
                            // A spacer closes each property, the next spacer closes each location,
                            // and the one at the end of the method closes the whole list.
                            AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                        }
                    }
                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);

                }
            }
            // This runs even when the location list is null or empty, so the container always
            // receives one spacer row and is never hidden.
            AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
        }

        /// <summary>
        /// Lista todos os sócios da pessoa Jurídica, e para cada sócio, apresenta: Nome, Cargo e Participação
        /// </summary>
        /// <param name="Container"></param>
        private void PreencheSocios(TableLayout Container)
        {
            // Each partner (sócio) gets a name header, a divider, its role and its participation,
            // then a spacer. A closing divider and spacer end the list.
            if (parceiro.listSocio != null && parceiro.listSocio.Count > 0)
            {
                AdicionaDivisao(Container);
                foreach (ParceiroSocio item in parceiro.listSocio)
                {
                    AdicionaLinha(Container, item.nome ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);
                    AdicionaDivisao(Container);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_CARGO(), item.cargo ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // The participation is printed with ToString followed by "%", so 25 shows
                    // "25%".
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_PARTICIPACAO(), item.participacao.ToString() + "%", Resource.Style.InformacoesParceiro_CampoValor);
                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                }
                AdicionaDivisao(Container);
                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
            }
            else
            {
                Container.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Preenche os Tipos de Relacionamento do Parceiro (lista de Tipo Parceiro)
        /// </summary>
        /// <param name="Container"></param>
        private void PreencheTipoParceiro(TableLayout Container)
        {
            // Each relationship type is a value-only row, because the label is null. Only the
            // value cell and its default text padding of 20 are used.
            if (parceiro.listTipoparceiro != null && parceiro.listTipoparceiro.Count > 0)
            {
                AdicionaDivisao(Container);
                foreach (Tipoparceiro item in parceiro.listTipoparceiro)
                {
                    AdicionaLinha(Container, null, item.Descricao ?? "", Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);
                }
                AdicionaDivisao(Container);
                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
            }
            else
            {
                Container.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Preenche os bens patrimoniais relacionados ao Parceiro
        /// </summary>
        /// <param name="Container"></param>
        private void PreencheBens(TableLayout Container)
        {
            // Each asset shows its description header, type, year and value.
            if (parceiro.listBemPatrimonial != null && parceiro.listBemPatrimonial.Count > 0)
            {
                AdicionaDivisao(Container);
                foreach (BemPatrimonial item in parceiro.listBemPatrimonial)
                {
                    AdicionaLinha(Container, item.descricao ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);
                    AdicionaDivisao(Container);
                    // The type text comes from the asset's linked type entity, and "" is shown
                    // when its description is null.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_TIPO(), item.TipobempatrimonialEntidade.Descricao ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // A null year shows "".
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_ANO(), item.ano?.ToString() ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // A null value still prints the symbol followed by a space, because
                    // concatenating null adds nothing. 1500 with 2 digits shows the symbol
                    // followed by " 1500.00".
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_VALOR(), configMonetaria.CurrencySymbol + " " + item.valor?.ToString(string.Format("F{0}",configMonetaria.NumberDecimalDigits)), Resource.Style.InformacoesParceiro_CampoValor);
                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                }
                AdicionaDivisao(Container);
                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
            }
            else
            {
                Container.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Preenche as receitas relacionadas com o parceiro
        /// </summary>
        /// <param name="Container"></param>
        private void PreencheReceitas(TableLayout Container)
        {
            if (parceiro.listReceita != null && parceiro.listReceita.Count > 0)
            {
                AdicionaDivisao(Container);
                foreach (Receita item in parceiro.listReceita)
                {
                    AdicionaLinha(Container, item.Descricao ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);
                    AdicionaDivisao(Container);
                    // The activity row is added only when an economic-activity id is set, so
                    // receipts without one skip it.
                    if (item.idAtividadeEconomica != null)
                        AdicionaLinha(Container, Drarator.Commom.TZ.TXT_ATIVIDADE(), item.atividadeEconomica.descricao ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // Start and end years are joined with "/", for example 2020 and 2023 give
                    // "2020/2023".
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_ANO() + " " + Drarator.Commom.TZ.TXT_INICIO() + "/" + Drarator.Commom.TZ.TXT_FIM(), item.anoInicioVigencia.ToString() + "/" + item.anoFimVigencia.ToString(), Resource.Style.InformacoesParceiro_CampoValor);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_RECEITA(), configMonetaria.CurrencySymbol + " " + item.valor?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits)), Resource.Style.InformacoesParceiro_CampoValor);
                    // The expense row prints custo in the same monetary format used for the
                    // revenue above.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_DESPESA(), configMonetaria.CurrencySymbol + " " + item.custo?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits)), Resource.Style.InformacoesParceiro_CampoValor);
                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                }
                AdicionaDivisao(Container);
                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
            }
            else
            {
                Container.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Preenche as referencias (banco/comercial/pessoal) relacionadas com o parceiro
        /// </summary>
        /// <param name="Container"></param>
        private void PreencheReferencias(TableLayout Container)
        {
            if (parceiro.listReferencia != null && parceiro.listReferencia.Count > 0)
            {
                AdicionaDivisao(Container);
                foreach (Referencia item in parceiro.listReferencia)
                {
                    AdicionaLinha(Container, item.Nome ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);

                    AdicionaDivisao(Container);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_INFORMANTE(), item.Informante ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    string Tipo = string.Empty;
                    // The match is exact and case-sensitive. Only "PESSOAL", "BANCARIA" and
                    // "COMERCIAL" get a text, and any other value, including null, leaves the type
                    // row empty.
                    switch (item.Tipo)
                    {
                        case "PESSOAL": Tipo = Drarator.Commom.TZ.TXT_PESSOAL(); break;
                        case "BANCARIA": Tipo = Drarator.Commom.TZ.TXT_BANCARIA(); break;
                        case "COMERCIAL": Tipo = Drarator.Commom.TZ.TXT_COMERCIAL(); break;
                    }
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_TIPO(), Tipo, Resource.Style.InformacoesParceiro_CampoValor);
                    // Reference phones are blue and dial on tap, like the contact phones.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_TELEFONE(), item.Telefone ?? "", Resource.Style.InformacoesParceiro_CampoValor, CampoTelefone: true, DestacaCor: true);
                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                }
                AdicionaDivisao(Container);
                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
            }
            else
            {
                Container.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Preenche as informações de planos de safra Cadastrados para o parceiro
        /// </summary>
        /// <param name="Container"></param>
        private void PreenchePlanoSafra(TableLayout Container)
        {
            // Each crop plan shows the season header, then property, area, technology level, total
            // potential and total production.
            if (parceiro.listPlanoSafra != null && parceiro.listPlanoSafra.Count > 0)
            {
                AdicionaDivisao(Container);

                foreach (PlanoSafra item in parceiro.listPlanoSafra)
                {
                    AdicionaLinha(Container, item.SafraDescricao ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);
                    AdicionaDivisao(Container);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_PROPRIEDADE(), item.PropriedadeDescricao ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // A null area gives only a space and the unit, because null adds nothing to
                    // the concatenation.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_AREA(), item.AreaEmHectare?.ToString(MascaraNumerica) + " " + item.UnidadeDeMedida, Resource.Style.InformacoesParceiro_CampoValor);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_NIVELTECNOLOGICO(), item.DescricaoNivelTecnologico ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // Total purchase potential uses the monetary format: currency symbol, a space,
                    // then the value with the configured decimal digits.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_POTENCIAL() + " " + Drarator.Commom.TZ.TXT_TOTAL(), configMonetaria.CurrencySymbol + " " + item.PotencialDeCompraTotal?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits)), Resource.Style.InformacoesParceiro_CampoValor);
                    // Production uses the monetary decimal count but no currency symbol, and a
                    // null value shows "".
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_PRODUCAO() + " " + Drarator.Commom.TZ.TXT_TOTAL(), item.ProducaoTotal?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits)) ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                }
                AdicionaDivisao(Container);
                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
            }
            else
            {
                Container.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Preenche a lista de Obras relacionadas com o parceiro
        /// </summary>
        /// <param name="Container"></param>
        private void PreencheObras(TableLayout Container)
        {
            // Each construction project shows its description header, type, date range and
            // contract value.
            if (parceiro.listObras != null && parceiro.listObras.Count > 0)
            {
                AdicionaDivisao(Container);
                foreach (Obras item in parceiro.listObras)
                {
                    AdicionaLinha(Container, item.obraDescricao ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);

                    AdicionaDivisao(Container);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_TIPO(), item.tipoDeObraDescricao ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // The start date is always printed. The end date is appended after " - " only
                    // when present, giving a start date alone or a start and end range.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_DATA() + " " + Drarator.Commom.TZ.TXT_INICIO() + "/" + Drarator.Commom.TZ.TXT_FIM(), item.dataInicio.ToShortDateString() + (item.dataTermino != null ? " - " + item.dataTermino.Value.ToShortDateString() : ""), Resource.Style.InformacoesParceiro_CampoValor);
                    // The contract value uses the monetary format: currency symbol, a space, then
                    // the value with the configured decimal digits.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_VALOR_CONTRATO(), configMonetaria.CurrencySymbol + " " + item.valorContrato?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits)), Resource.Style.InformacoesParceiro_CampoValor);
                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                }
                AdicionaDivisao(Container);
                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
            }
            else
            {
                Container.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Preenche o catalogo de Maquinários do parceiro
        /// </summary>
        /// <param name="Container"></param>
        private void PreencheMaquinarios(TableLayout Container)
        {
            // Each machine shows its product description, year, power and value.
            if (parceiro.listMaquina != null && parceiro.listMaquina.Count > 0)
            {
                AdicionaDivisao(Container);
                foreach (Maquina item in parceiro.listMaquina)
                {
                    AdicionaLinha(Container, item.DescricaoProduto ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);

                    AdicionaDivisao(Container);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_ANO(), item.Ano ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // Potencia is passed without a fallback. A null value makes AdicionaLinha skip
                    // the value cell, leaving a label-only row.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_POTENCIA(), item.Potencia, Resource.Style.InformacoesParceiro_CampoValor);
                    // Valor is formatted directly, without a null-conditional operator, using the
                    // configured monetary decimal digits.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_VALOR(), configMonetaria.CurrencySymbol + " " + item.Valor.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits)), Resource.Style.InformacoesParceiro_CampoValor);

                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                }
                AdicionaDivisao(Container);
                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
            }
            else
            {
                Container.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Preenche o catalogo de Fornecedores
        /// </summary>
        /// <param name="Container"></param>
        private void PreencheFornecedores(TableLayout Container)
        {
            // Each supplier shows its name, supplier type, season, product class, participation
            // and validity period.
            if (parceiro.listFornecedor != null && parceiro.listFornecedor.Count > 0)
            {
                AdicionaDivisao(Container);
                foreach (ParceiroFornecedor item in parceiro.listFornecedor)
                {
                    AdicionaLinha(Container, item.FornecedorEntidade.Descricao ?? "", null, Resource.Style.InformacoesParceiro_CampoValor, padding_left_LBL: 10);

                    AdicionaDivisao(Container);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_TIPO(), item.TipoFornecedorEntidade?.Descricao ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // A null season description, like a null Potencia above, yields a row with
                    // only the label cell.
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_SAFRA(), item.SafraEntidade?.Descricao, Resource.Style.InformacoesParceiro_CampoValor);
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_CLASSEDEPRODUTO(), item.ClasseDeProdutoEntidade?.Descricao ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    // The participation is interpolated before " %", so 40 shows "40 %" and a null
                    // value shows " %".
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_PARTICIPACAO(), $"{item.Percentualparticipacao} %" ?? "", Resource.Style.InformacoesParceiro_CampoValor);
                    string vigencia = string.Empty;
                    // Trace: start and end give "start - end", only the end gives " - end", only
                    // the start gives "start", and neither gives "".
                    vigencia += item.DataInicioVigencia == null ? "" : item.DataInicioVigencia.Value.ToShortDateString();
                    vigencia += item.DataFimVigencia == null ? "" : " - " + item.DataFimVigencia.Value.ToShortDateString();
                    AdicionaLinha(Container, Drarator.Commom.TZ.TXT_VIGENCIA(), vigencia, Resource.Style.InformacoesParceiro_CampoValor);

                    AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
                }
                AdicionaDivisao(Container);
                AdicionaLinha(Container, "", null, Resource.Style.InformacoesParceiro_CampoValor, SetMinHeigth: true);
            }
            else
            {
                Container.Visibility = ViewStates.Gone;
            }
        }

        #endregion

        #region Métodos utilizados para preenchimento da tela
        /// <summary>
        /// Método utilizado para cirar um separador (TextView preenchido apenas com uma linha)
        /// </summary>
        /// <param name="Container"></param>
        private void AdicionaDivisao(TableLayout Container)
        {
            // A separator is an empty TextView whose look comes from the LinhaSeparator style. The
            // top margin of 20, the top padding of 20 and the maximum height of 5 are raw pixels.
            TextView ovLinhaSeparator = new TextView(new ContextThemeWrapper(this, Resource.Style.InformacoesParceiro_LinhaSeparator));

            LinearLayout.LayoutParams marginParams = new Android.Widget.LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            marginParams.SetMargins(0, 20, 0, 0);
            ovLinhaSeparator.LayoutParameters = marginParams;

            ovLinhaSeparator.SetPadding(0, 20, 0, 0);
            ovLinhaSeparator.SetMaxHeight(5);
            // Appended after whatever rows the container already holds. Callers use it to bracket
            // headers and blocks.
            Container.AddView(ovLinhaSeparator);
        }

        /// <summary>
        /// Método utilizado para adicionar uma linha no container (label + value)
        /// </summary>
        /// <param name="Container"></param>
        /// <param name="Label"></param>
        /// <param name="Text"></param>
        /// <param name="style_Label"></param>
        private void AdicionaLinha(TableLayout Container, string Label, string Text, int style_Label, int padding_left_LBL = 20, int padding_left_TXT = 20, bool CampoTelefone = false, bool CampoEmail = false, bool CampoObservacao = false, string obs = "", bool DestacaCor = false, bool SetMinHeigth = false)
        {
            // One horizontal row with an optional label cell and an optional value cell. A null
            // Label or a null Text omits that cell. The flags add click handlers and colour only
            // to the value cell.
            LinearLayout ovLinha_Data = new LinearLayout(this);
            ovLinha_Data.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // The row's height is then forced to 60 pixels after MatchParent was set, so tall
            // values are clipped to the row.
            ovLinha_Data.LayoutParameters.Height = 60;
            ovLinha_Data.SetPadding(0, 10, 0, 0);

            //Label
            if (Label != null)
            {
                // Label and value cells use layout weights 0.6 and 0.4, and both are themed with
                // the CampoLBLAncorado container style.
                LinearLayout ovContainer_Label = new LinearLayout(new ContextThemeWrapper(this, Resource.Style.InformacoesParceiro_CampoLBLAncorado));
                ovContainer_Label.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 0.6f);

                TextView ovCampoData_Label = new TextView(new ContextThemeWrapper(this, style_Label));

                ovCampoData_Label.Text = Label;
                // Spacer rows shrink only the label TextView to a height of 10. Spacer calls pass
                // a null Text, so they have no value cell.
                if (SetMinHeigth)
                    ovCampoData_Label.SetHeight(10);
                // padding_left_LBL indents only the label. The value cell uses padding_left_TXT
                // below.
                ovCampoData_Label.SetPadding(padding_left_LBL, 0, 0, 0);
                ovContainer_Label.AddView(ovCampoData_Label);
                ovLinha_Data.AddView(ovContainer_Label);
            }
            if (Text != null)
            {
                LinearLayout ovContainer_Text = new LinearLayout(new ContextThemeWrapper(this, Resource.Style.InformacoesParceiro_CampoLBLAncorado));
                ovContainer_Text.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 0.4f);

                TextView ovCampoData_Text = new TextView(new ContextThemeWrapper(this, Resource.Style.InformacoesParceiro_FieldValue));

                ovCampoData_Text.Text = Text;
                // Values are capped at 60 pixels high and drawn on the iginficacaoDoCampoColor
                // background.
                ovCampoData_Text.SetMaxHeight(60);
                ovCampoData_Text.SetBackgroundColor(Resources.GetColor(Resource.Color.iginficacaoDoCampoColor));
                ovCampoData_Text.SetPadding(padding_left_TXT, 0, 0, 0);
                // The blue colour is separate from the click flags, so a row can be blue without
                // being clickable.
                if(DestacaCor)
                    ovCampoData_Text.SetTextColor(Android.Graphics.Color.Blue);
                // The flags can be combined, and each true flag adds its own handler to the same
                // value view.
                if (CampoTelefone)
                {
                    ovCampoData_Text.Click += TelefoneClick;
                }
                if (CampoEmail)
                {
                    ovCampoData_Text.Click += Email_Click;
                }
                if (CampoObservacao)
                {
                    // The lambda captures obs, so the dialog shows the full observation while the
                    // view shows the shortened text.
                    ovCampoData_Text.Click += (s, e) => Observacao_Click(s, e, obs);
                }
                ovContainer_Text.AddView(ovCampoData_Text);
                ovLinha_Data.AddView(ovContainer_Text);
            }

            Container.AddView(ovLinha_Data);
        }

        /// <summary>
        /// Builds a three-column row: the latitude and longitude captions, their values, and a map
        /// icon whose tap opens the map for these coordinates. style_Label themes every child view.
        /// </summary>
        private void AdicionaInformacoesDeMapa(TableLayout Container, string Lat, string Long, int style_Label)
        {
            LinearLayout ovLinha_1 = new LinearLayout(this);
            #region Esquerda :: LATITUDE LONGITUDE
            LinearLayout ovContainer_Label = new LinearLayout(new ContextThemeWrapper(this, Resource.Style.InformacoesParceiro_CampoLBLDestaque));
            // Captions and values share weight 0.5 each, and the icon column takes 0.6.
            ovContainer_Label.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 0.5f);
            ovContainer_Label.Orientation = Android.Widget.Orientation.Vertical;
            ovContainer_Label.SetPadding(0, 10, 0, 5);

            TextView ovCampoData_Label1 = new TextView(new ContextThemeWrapper(this, style_Label));
            ovCampoData_Label1.Text = Drarator.Commom.TZ.TXT_LATITUDE();
            ovCampoData_Label1.SetPadding(20, 0, 0, 0);
            ovContainer_Label.AddView(ovCampoData_Label1);
            TextView ovCampoData_Label2 = new TextView(new ContextThemeWrapper(this, style_Label));
            ovCampoData_Label2.Text = Drarator.Commom.TZ.TXT_LONGITUDE();
            ovCampoData_Label2.SetPadding(20, 10, 0, 0);
            ovContainer_Label.AddView(ovCampoData_Label2);
            ovLinha_1.AddView(ovContainer_Label);
            #endregion

            #region Esquerda :: VALORES LAT/LON
            LinearLayout ovContainer_Valor = new LinearLayout(new ContextThemeWrapper(this, Resource.Style.InformacoesParceiro_CampoLBLDestaque));
            ovContainer_Valor.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 0.5f);
            ovContainer_Valor.Orientation = Android.Widget.Orientation.Vertical;
            ovContainer_Valor.SetPadding(16, 10, 0, 5);

            TextView ovCampoData_Valor1 = new TextView(new ContextThemeWrapper(this, style_Label));
            LinearLayout.LayoutParams marginParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            marginParams.SetMargins(10, 0, 0, 10);
            ovCampoData_Valor1.LayoutParameters = marginParams;
            ovCampoData_Valor1.Text = Lat;
            ovCampoData_Valor1.SetMaxHeight(52);
            // Value cells are fixed at 200 pixels wide and at most 52 pixels high, with the field
            // background colour.
            ovCampoData_Valor1.SetWidth(200);
            ovCampoData_Valor1.SetBackgroundColor(Resources.GetColor(Resource.Color.iginficacaoDoCampoColor));
            ovCampoData_Valor1.SetPadding(0, 0, 0, 10);
            ovContainer_Valor.AddView(ovCampoData_Valor1);
            TextView ovCampoData_Valor2 = new TextView(new ContextThemeWrapper(this, style_Label));
            LinearLayout.LayoutParams marginParams2 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            marginParams2.SetMargins(10, 0, 0, 0);
            ovCampoData_Valor2.LayoutParameters = marginParams2;
            ovCampoData_Valor2.Text = Long;
            ovCampoData_Valor2.SetMaxHeight(52);
            ovCampoData_Valor2.SetWidth(200);
            ovCampoData_Valor2.SetBackgroundColor(Resources.GetColor(Resource.Color.iginficacaoDoCampoColor));
            ovCampoData_Valor2.SetPadding(0, 0, 0, 10);
            ovContainer_Valor.AddView(ovCampoData_Valor2);
            ovLinha_1.AddView(ovContainer_Valor);
            #endregion
            #region Direita
            LinearLayout ovContainer_Direita = new LinearLayout(new ContextThemeWrapper(this, Resource.Style.InformacoesParceiro_CampoLBLDestaque));
            ovContainer_Direita.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 0.6f);
            ovContainer_Direita.Orientation = Android.Widget.Orientation.Vertical;
            ovContainer_Direita.SetPadding(0, 10, 0, 5);

            // The map drawable is decoded again into a new Bitmap for every location row that
            // calls this method.
            Bitmap bitmap_MapUrl = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.map);

            ImageView ovCampoData_MapUrl = new ImageView(new ContextThemeWrapper(this, style_Label));
            ovCampoData_MapUrl.SetPadding(0, 20, 0, 0);
            ovCampoData_MapUrl.SetMaxWidth(10);
            ovCampoData_MapUrl.SetImageBitmap(bitmap_MapUrl);
            // The lambda captures Lat and Long as passed in, which are "" when the location had no
            // coordinates.
            ovCampoData_MapUrl.Click += (s, e) => ovIV_Mapa_Click(s, e, Lat, Long);
            ovCampoData_MapUrl.SetForegroundGravity(GravityFlags.CenterVertical);
            ovContainer_Direita.AddView(ovCampoData_MapUrl);
            ovLinha_1.AddView(ovContainer_Direita);

            #endregion

            Container.AddView(ovLinha_1);
        }

        /// <summary>
        /// Shows the full observation in the dialog from abreConfirmacao, titled with the
        /// observacao string, with an empty callback and false as the last argument.
        /// </summary>
        private void Observacao_Click(object sender, EventArgs e, string obs)
        {
            abreConfirmacao(Resource.String.observacao, obs, (s, a) => { } , false);
        }

        /// <summary>
        /// Sends the tapped view's text to the system email composer as the only recipient.
        /// ComposeAsync is not awaited, so errors raised later by its task do not reach this catch.
        /// </summary>
        private void Email_Click(object sender, EventArgs e)
        {
            try
            {
                if (!((TextView)sender).Text.IsNullOrEmpty())
                {
                    Xamarin.Essentials.Email.ComposeAsync(new Xamarin.Essentials.EmailMessage
                    {
                        To = new List<string> { ((TextView)sender).Text }
                    }) ;
                }
                else
                {
                    // An empty address throws straight into the catch below, so tapping an empty
                    // email row does nothing.
                    throw new Exception();
                }
            }
            catch (Exception ex) 
            {}
        }

        /// <summary>
        /// Opens the phone dialer with the tapped view's text as the number. Any exception raised
        /// while opening is swallowed, so a failed tap does nothing visible.
        /// </summary>
        private void TelefoneClick(object sender, EventArgs e)
        {
            try
            {
                Xamarin.Essentials.PhoneDialer.Open(((TextView)sender).Text);
            }
            catch (Exception ex)
            {}
        }

        /// <summary>
        /// Opens the map screen for one location, passing the coordinates as the string extras
        /// "latitude" and "longitude" and the boolean extra "OrigemLocal" as true.
        /// </summary>
        private void ovIV_Mapa_Click(object sender, EventArgs e, string Latitude, string Longitude)
        {
            // Returns without opening anything when either coordinate is missing. Null coordinates
            // arrive here as "" from PreencheLocais.
            if (string.IsNullOrEmpty(Latitude) || string.IsNullOrEmpty(Longitude))
            {
                return;
            }

            Intent activityMapa = new Intent(this, typeof(global::com.pelnedex.crm.activities.croqui.VisualizarPropriedadeMapsActivity));
            activityMapa.PutExtra("latitude", Latitude);
            activityMapa.PutExtra("longitude", Longitude);
            activityMapa.PutExtra("OrigemLocal", true);
            StartActivity(activityMapa);
        }

        #endregion
    }
}
