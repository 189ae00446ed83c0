/*
 * Drives the screen that creates, edits or deletes one ParceiroSocio record of the partner held in
 * RegraParceiro.parceiro. OnCreate reads two display settings, applies them to the form, and, when
 * an idParceiroSocio extra is passed, copies that record from the partner's listSocio into the
 * parceiroSocio field and fills the form. That field is the shared state: the politically-exposed
 * selector writes to it, and SalvarOuAtualizar copies the form into it before handing it to
 * RegraParceiroSocio. The radio group switches between the CPF and CNPJ sections, and the options
 * menu routes save and delete.
 */
using System;
using System.Linq;
using System.Data;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Widget;
using System.Collections.Generic;
using Android.Views;
using Android.OS;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.parceirosocio;
using com.pelnedex.crm.arquitetura.regras.parceirosocio;

using Drarator.Commom;
using CRM.Regras.regras;
using CRM.DAO;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// The listed configuration changes include orientation and screen size, so rotating the device
    /// does not recreate the activity, and the parceiroSocio field and entered text survive a
    /// rotation.
    /// </summary>
    [Activity(Label = "SocioActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SocioActivity : CRMActivity
    {
        AlertDialog.Builder builder;
        /// <summary>
        /// Each of these properties calls FindViewById on every access instead of caching the view,
        /// so they only return views after SetContentView has run in OnCreate.
        /// </summary>
        private TextView ovTXT_Nome
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_Nome); }
        }
        private TextView ovTXT_Cargo
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_Cargo); }
        }
        private TextView ovTXT_Participacao
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_Participacao); }
        }
        private TextView ovTXT_DataEntrada
        {
            get { return FindViewById<TextView>(Resource.Id.ovTXT_DataEntrada); }
        }
        private RadioGroup ovRB_TipoPessoa
        {
            get { return FindViewById<RadioGroup>(Resource.Id.ovRB_TipoPessoa); }
        }
        private RadioButton ovRB_PessoaFisica
        {
            get { return FindViewById<RadioButton>(Resource.Id.ovRB_PessoaFisica); }
        }
        private RadioButton ovRB_PessoaJuridica
        {
            get { return FindViewById<RadioButton>(Resource.Id.ovRB_PessoaJuridica); }
        }
        private TableLayout ovTBL_Parent
        {
            get { return FindViewById<TableLayout>(Resource.Id.ovTBL_Parent); }
        }
        private LinearLayout ovLL_PessoaFisica
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PessoaFisica); }
        }
        private LinearLayout ovLL_PessoaJuridica
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PessoaJuridica); }
        }
        private EditText ovTXT_Cpf
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_CPF); }
        }
        private EditText ovTXT_Cnpj
        {
            get { return FindViewById<EditText>(Resource.Id.ovTXT_CNPJ); }
        }
        private TextView ovLBL_PessoaPoliticamenteExposta
        {
            get { return FindViewById<TextView>(Resource.Id.ovLBL_PessoaPoliticamenteExposta); }
        }
        private TextView ovLBL_DataSaida
        {
            get { return FindViewById<TextView>(Resource.Id.ovLBL_DataSaida); }
        }
        private CustomFormEditText ovTXT_PessoaPoliticamenteExposta
        {
            get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PessoaPoliticamenteExposta); }
        }
        private CustomFormEditText ovTXT_DataSaida
        {
            get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataSaida); }
        }
        private LinearLayout ovLL_PessoaPoliticamenteExposta
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_PessoaPoliticamenteExposta); }
        }
        private LinearLayout ovLL_DataSaida
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovLL_DataSaida); }
        }

        /// <summary>
        /// Starts as an empty entity for new records; in edit mode OnCreate replaces it with the
        /// matching entry from the partner's listSocio.
        /// </summary>
        ParceiroSocio parceiroSocio = new ParceiroSocio();
        /// <summary>
        /// Both settings default to INVISIVEL until OnCreate reads the stored configuration values.
        /// </summary>
        ConfiguracaoExibicaoSeletor PESSOA_POLITICAMENTE_EXPOSTA = ConfiguracaoExibicaoSeletor.INVISIVEL;
        ConfiguracaoExibicaoSeletor SOCIO_DATA_SAIDA = ConfiguracaoExibicaoSeletor.INVISIVEL;
        private ConfiguracoesBO ConfiguracoesBO;

        public SocioActivity() : base(2131560591, "", false, false)
        {
            ConfiguracoesBO = new ConfiguracoesBO(null, null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Returning here skips SetContentView, so none of the view properties are touched when
            // FechandoActivity reports true.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.ParceiroSocioCard);

            ovLBL_PessoaPoliticamenteExposta.Text = TZ.TXT_POLITICAMENTE_EXPOSTA();

            // The settings are stored as integers and cast to the enum, with INVISIVEL as the
            // fallback. They must be read before ControlaComponentes, which switches on them.
            PESSOA_POLITICAMENTE_EXPOSTA = (ConfiguracaoExibicaoSeletor)ConfiguracoesBO.GetValorInteiroConfiguracao(DCConfiguracao.PESSOA_POLITICAMENTE_EXPOSTA, (int)ConfiguracaoExibicaoSeletor.INVISIVEL);
            SOCIO_DATA_SAIDA = (ConfiguracaoExibicaoSeletor)ConfiguracoesBO.GetValorInteiroConfiguracao(DCConfiguracao.SOCIO_DATA_SAIDA, (int)ConfiguracaoExibicaoSeletor.INVISIVEL);

            ControlaComponentes();
            // The handler is attached before the edit branch checks a radio button, so that
            // assignment already triggers ControlaCamposTipoPessoa. The explicit call further down
            // also covers new records, where no radio change happens.
            ovRB_TipoPessoa.CheckedChange += ovRB_TipoPessoa_CheckedChange;

            // The id arrives as a string extra, and Convert.ToInt64 throws FormatException on
            // non-numeric text. An absent or empty extra leaves the id at 0, which means a new
            // record.
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("idParceiroSocio")))
            {
                parceiroSocio.idParceiroSocio = Convert.ToInt64(Intent.GetStringExtra("idParceiroSocio"));
            }

            // Both document fields start empty, so the section that is not used for this record
            // stays blank.
            setCPF(ovTXT_Cpf, "");
            setCNPJ(ovTXT_Cnpj, "");

            FindViewById<TextView>(Resource.Id.ovLBL_CPF).Text = MobileContext.Instance.getNomenclaturaCPF();
            FindViewById<TextView>(Resource.Id.ovLBL_CNPJ).Text = MobileContext.Instance.getNomenclaturaCNPJ();

            if (parceiroSocio.idParceiroSocio != 0)
            {
                // The lookup matches on idParceiroSocio in the partner's in-memory list. The
                // fields read below expect that a matching entry exists.
                parceiroSocio = RegraParceiro.parceiro.listSocio.Where(c => c.idParceiroSocio == parceiroSocio.idParceiroSocio).FirstOrDefault();

                ovTXT_Nome.Text = parceiroSocio.nome;
                ovTXT_Cargo.Text = parceiroSocio.cargo;
                ovTXT_Participacao.Text = parceiroSocio.participacao.ToNumero(3);
                ovTXT_DataEntrada.Text = parceiroSocio.dataEntrada.ToShortDateString();
                // DataSaida is nullable, and null leaves the exit-date field empty.
                ovTXT_DataSaida.Text = parceiroSocio.DataSaida == null ? null : ((DateTime)parceiroSocio.DataSaida).ToShortDateString();

                // PessoaPoliticamenteExposta holds 0 for "no", 1 for "yes", and null when the
                // selector was cleared. Any value other than 0 or 1 is shown as blank text.
                if (parceiroSocio.PessoaPoliticamenteExposta == 0)
                    ovTXT_PessoaPoliticamenteExposta.Text = GetString(Resource.String.ovLBL_Nao);
                else if (parceiroSocio.PessoaPoliticamenteExposta == 1)
                    ovTXT_PessoaPoliticamenteExposta.Text = GetString(Resource.String.ovLBL_Sim);
                else
                    ovTXT_PessoaPoliticamenteExposta.Text = string.Empty;

                // Only idTipoPessoa 1 selects the CPF side; every other value is shown as CNPJ.
                // This matches SalvarOuAtualizar, which writes 1 or 0.
                if (parceiroSocio.idTipoPessoa == 1)
                {
                    ovRB_PessoaFisica.Checked = true;
                    setCPF(ovTXT_Cpf, parceiroSocio.cpfCnpj);
                }
                else
                {
                    ovRB_PessoaJuridica.Checked = true;
                    setCNPJ(ovTXT_Cnpj, parceiroSocio.cpfCnpj);
                }
            }
            else
            {
                // New records default to "no" in both the model and the field, so the selector
                // never starts blank.
                parceiroSocio.PessoaPoliticamenteExposta = 0;
                ovTXT_PessoaPoliticamenteExposta.Text = GetString(Resource.String.ovLBL_Nao);
            }
            ControlaCamposTipoPessoa();
            ovTXT_PessoaPoliticamenteExposta.Click += ovTXT_PessoaPoliticamenteExposta_Click;

            // The form elements are gathered only after ControlaComponentes and
            // ControlaCamposTipoPessoa have set the required flags and visibility. The partner's
            // bloquearEdicao flag is passed to the validation setup.
            FormElements = el.ItensMenu(ovTBL_Parent);
            fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.fragment_parceiro_socio_menu, menu);

            // Delete is only toggled for an existing record. For a new record the item keeps
            // whatever visibility the menu resource gives it.
            if (parceiroSocio.idParceiroSocio != 0)
                menu.FindItem(Resource.Id.menu_socio_excluir).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

            //disabilitando botoes na edição de prospect para não salvar informações nesta camada
            menu.FindItem(Resource.Id.menu_socio_salvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_socio_excluir:
                    // The confirm handler deletes by id and shows the message text returned in
                    // Item2. It then finishes with Result.Ok without inspecting Item1. The cancel
                    // handler does nothing, so the dialog just closes.
                    abreConfirmacao(ref builder, Resource.String.title_excluir, Resource.String.sync_parceirosocio_pgto, (EventHandler<DialogClickEventArgs>)((object s1, DialogClickEventArgs e1) =>
                    {
                        var saida = RegraParceiroSocio.Excluir(parceiroSocio.idParceiroSocio);
                        DCUtils.MostraMensagem(string.Empty, saida.Item2, DCMessagePosition.BOTTOM);

                        SetResult(Result.Ok);
                        Finish();

                    }), (EventHandler<DialogClickEventArgs>)((object s1, DialogClickEventArgs e1) =>
                    {
                        return;
                    }));
                    break;
                case Resource.Id.menu_socio_salvar:
                    // The screen closes only when the save reports success. On a validation or
                    // rule failure it stays open, showing the message.
                    if (SalvarOuAtualizar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }

            // The base handler runs for every item, including the two handled above.
            return base.OnOptionsItemSelected(item);
        }

        #region Metodos

        /// <summary>
        /// The steps run in order: form validation, copying the fields into parceiroSocio, range
        /// and date checks, then the rule call. An early return leaves parceiroSocio partly updated
        /// with the values copied so far. The method returns the rule's Item1 and shows its Item2.
        /// </summary>
        public bool SalvarOuAtualizar()
        {
            if (!fv.Validate(FormElements)) return false;

            parceiroSocio.nome = ovTXT_Nome.Text;
            parceiroSocio.cargo = ovTXT_Cargo.Text;

            // Commas are turned into dots before conversion, and the parse uses the invariant
            // culture, so either separator is read as the decimal point on any device culture.
            parceiroSocio.participacao = Convert.ToDecimal(ovTXT_Participacao.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            // Only the upper bound is checked here. For example, "100,5" becomes 100.5 and is
            // rejected, while "100" and "0" pass.
            if (parceiroSocio.participacao > 100)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.message_participacao_invalida), DCMessagePosition.BOTTOM);
                return false;
            }

            // Value requires ParseDateTime to produce a date; a null result throws
            // InvalidOperationException.
            parceiroSocio.dataEntrada = ovTXT_DataEntrada.Text.ParseDateTime().Value;
            parceiroSocio.idParceiro = RegraParceiro.parceiro.idParceiro;
            // The default of 1 is overwritten with 0 in the CNPJ branch, so a saved record always
            // has 1 or 0.
            parceiroSocio.idTipoPessoa = 1;

            if (ovRB_PessoaFisica.Checked)
            {
                parceiroSocio.cpfCnpj = getCPF(ovTXT_Cpf);
            }
            else
            {
                parceiroSocio.cpfCnpj = getCNPJ(ovTXT_Cnpj);
                parceiroSocio.idTipoPessoa = 0;
            }

            parceiroSocio.DataSaida = ovTXT_DataSaida.Text.ParseDateTime();

            // The comparison is strict. An exit date one day before the entry date is rejected, an
            // exit date on the same day is accepted, and a null exit date skips the check.
            if(parceiroSocio.DataSaida != null && parceiroSocio.DataSaida < parceiroSocio.dataEntrada)
            {
                DCUtils.MostraMensagem(string.Empty, "Data Saída não pode ser inferior a Data Entrada", DCMessagePosition.BOTTOM);
                return false;
            }

            // The field text is rewritten from the model value, so the display matches exactly
            // what is about to be saved, including blank for null.
            if (parceiroSocio.PessoaPoliticamenteExposta == 0)
                ovTXT_PessoaPoliticamenteExposta.Text = GetString(Resource.String.ovLBL_Nao);
            else if (parceiroSocio.PessoaPoliticamenteExposta == 1)
                ovTXT_PessoaPoliticamenteExposta.Text = GetString(Resource.String.ovLBL_Sim);
            else
                ovTXT_PessoaPoliticamenteExposta.Text = string.Empty;

            // The rule returns a tuple: Item1 is the success flag and Item2 is the message shown
            // to the user.
            var saida = RegraParceiroSocio.SalvarOuAtualizar(parceiroSocio);
            DCUtils.MostraMensagem(string.Empty, saida.Item2, DCMessagePosition.BOTTOM);

            return saida.Item1;
        }

        void ovRB_TipoPessoa_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            ControlaCamposTipoPessoa();
        }

        /// <summary>
        /// Visibility is set on each view obtained from the two sections, not on the section
        /// layouts themselves. Any exception is sent to DCUtils.EnviaInsights and shown as a
        /// message instead of propagating.
        /// </summary>
        private void ControlaCamposTipoPessoa()
        {
            try
            {
                if (ovRB_PessoaFisica.Checked)
                {
                    el.GetAllChildren(ovLL_PessoaFisica).ForEach((View s) =>
                    { s.Visibility = ViewStates.Visible; });
                    el.GetAllChildren(ovLL_PessoaJuridica).ForEach((View s) =>
                    { s.Visibility = ViewStates.Gone; });
                }
                else
                {
                    el.GetAllChildren(ovLL_PessoaFisica).ForEach((View s) =>
                    { s.Visibility = ViewStates.Gone; });
                    el.GetAllChildren(ovLL_PessoaJuridica).ForEach((View s) =>
                    { s.Visibility = ViewStates.Visible; });
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, string.Format("ex.Message: {0}", ex.Message), DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// The list puts "no" at position 0 and "yes" at position 1. The picked text is compared
        /// with the "yes" string, so anything else stores 0. The last callback sets the value to
        /// null and empties the field, which gives a third, blank state.
        /// </summary>
        void ovTXT_PessoaPoliticamenteExposta_Click(object sender, EventArgs e)
        {
            List<string> listaDeOpcoes = new List<string> { GetString(Resource.String.ovLBL_Nao), GetString(Resource.String.ovLBL_Sim) };
            abreSeletorPopup(GetString(Resource.String.title_seletor_entidade), listaDeOpcoes, (View)sender, (sender1, e1) =>
            {
                ((EditText)sender).Text = e1.Parent.GetItemAtPosition(e1.Position).ToString();
                if (((EditText)sender).Text.Equals(GetString(Resource.String.ovLBL_Sim)))
                    parceiroSocio.PessoaPoliticamenteExposta = 1;
                else
                    parceiroSocio.PessoaPoliticamenteExposta = 0;
            }, () => { return DBNull.Value; }, null, (sender1, e1) =>
            {
                parceiroSocio.PessoaPoliticamenteExposta = null;
                ovTXT_PessoaPoliticamenteExposta.Text = string.Empty;
            });
        }

        /// <summary>
        /// Each setting maps the same way for both fields: VAZIO makes the field optional,
        /// OBRIGATORIO makes it required, and INVISIVEL hides its container layout. Any other enum
        /// value leaves the field as the layout defines it. This runs in OnCreate before the form
        /// elements are collected.
        /// </summary>
        private void ControlaComponentes()
        {
            switch (PESSOA_POLITICAMENTE_EXPOSTA)
            {
                case ConfiguracaoExibicaoSeletor.VAZIO:
                    ovTXT_PessoaPoliticamenteExposta.attr_isRequired = false;
                    break;
                case ConfiguracaoExibicaoSeletor.OBRIGATORIO:
                    ovTXT_PessoaPoliticamenteExposta.attr_isRequired = true;
                    break;
                case ConfiguracaoExibicaoSeletor.INVISIVEL:
                    ovLL_PessoaPoliticamenteExposta.Visibility = ViewStates.Gone;
                    break;
            }
            switch (SOCIO_DATA_SAIDA)
            {
                case ConfiguracaoExibicaoSeletor.VAZIO:
                    ovTXT_DataSaida.attr_isRequired = false;
                    break;
                case ConfiguracaoExibicaoSeletor.OBRIGATORIO:
                    ovTXT_DataSaida.attr_isRequired = true;
                    break;
                case ConfiguracaoExibicaoSeletor.INVISIVEL:
                    ovLL_DataSaida.Visibility = ViewStates.Gone;
                    break;
            }
        }
        #endregion
    }
}
