/*
 * Shows and edits one travel advance of the trip held in RegraViagem.viagem. It opens either
 * blank, with ids set to -1, or for the entry whose id arrives as the "idAdiantamentoViagem"
 * string extra. OnCreate fills the date and value fields, puts the currency symbol into the
 * labels, prepares validation and locks the fields when the trip has a requisition or is approved.
 * Saving validates the fields, copies them into the record, hands it to
 * RegraAdiantamentoViagem.SalvarOuAtualizar and returns Result.Ok. Deleting asks for confirmation
 * before calling RegraAdiantamentoViagem.Excluir, and both actions are refused for an approved
 * trip.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.adiantamentoviagem;
using com.pelnedex.crm.utils;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using com.pelnedex.crm.arquitetura.regras;
using com.pelnedex.crm.arquitetura.repository;

namespace com.pelnedex.crm.activities.viagem
{
    [Activity(Label = "AdiantamentoActivity")]
    public class AdiantamentoActivity : CRMActivity
    {
        public AdiantamentoActivity() : base(Resource.String.activity_nova_atualizacao_fundos, "", false, false)
        {
        }

        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private EditText ovTXT_Data => FindViewById<EditText>(Resource.Id.ovTXT_Data);
        private EditText ovTXT_ValorRateio => FindViewById<EditText>(Resource.Id.ovTXT_ValorRateio);

        private AdiantamentoViagem adiantamentoViagem;

        /// <summary>
        /// Static, so it is computed once for the class; the trimmed symbol replaces the
        /// "SIMBOLO_MONETARIO" token in the form labels.
        /// </summary>
        public static string simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(
        true,
        DCConfiguracoesMonetarias.GetMoedaPadrao(),
        TipoMonetario.Nenhum)
        .CurrencySymbol.Trim();

        /// <summary>
        /// Used with "{0:C}" to show amounts in the value field.
        /// </summary>
        private NumberFormatInfo configMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(
        false,
        DCConfiguracoesMonetarias.GetMoedaPadrao(),
        TipoMonetario.Nenhum);

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity returns true, no layout is set and no field is filled.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.tela_despesa);

            // For an existing entry only the id is set here; PreencheTela then swaps this object
            // for the matching one in the trip's advance list.
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("idAdiantamentoViagem")))
                adiantamentoViagem = new AdiantamentoViagem

                {
                    idAdiantamentoViagem = Convert.ToInt64(Intent.GetStringExtra("idAdiantamentoViagem"))
                };
            else
                adiantamentoViagem = new AdiantamentoViagem
                {
                    idAdiantamentoViagem = -1,
                    idAdiantamento = -1
                };

            // Awaited so the fields hold their values before the form elements are gathered and
            // validation is prepared.
            await PreencheTela();

            FormElements = el.ItensMenu(ovTL_Parent, incluirEditText: true);

            foreach (var l in FormElements.Select(s => s).ToList())
                l.Label.Text = DCExtension.ReplaceDC(l.Label.Text, "SIMBOLO_MONETARIO", simboloMonetario);

            fv.PrepareValidation(FormElements, false, true);

            ControlaComponentes();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_despesa_action_bar, menu);
            // Delete and save are hidden whenever the trip has a requisition id.
            menu.FindItem(Resource.Id.actionbar_despesa_excluir).SetVisible(!RegraViagem.viagem.idViagemRequisicao.HasValue);
            menu.FindItem(Resource.Id.actionbar_despesa_salvar).SetVisible(!RegraViagem.viagem.idViagemRequisicao.HasValue);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.actionbar_despesa_excluir:
                    if (RegraViagem.viagem.aprovada)
                    {
                        DCUtils.MostraMensagem(Resource.String.aviso, Resource.String.apenas_excluir_pendente_aprovacao, DCMessagePosition.Bottom);
                        break;
                    }

                    abreConfirmacao(Resource.String.permissao_excluir, Resource.String.permissao_excluir_despesa, (s1, e1) =>
                    {
                        // The result is a pair: Item1 tells whether the delete succeeded, and
                        // Item2 holds the message shown when it did not.
                        var removeu = RegraAdiantamentoViagem.Excluir(adiantamentoViagem.idAdiantamento);

                        if (removeu.Item1)
                            Finish();
                        else
                            DCUtils.MostraMensagem("", removeu.Item2, DCMessagePosition.Bottom);

                    }, (s1, e1) =>
                    {

                    }, false, false);
                    break;
                case Resource.Id.actionbar_despesa_salvar:
                    if (RegraViagem.viagem.aprovada)
                        DCUtils.MostraMensagem(Resource.String.aviso, Resource.String.apenas_excluir_pendente_aprovacao, DCMessagePosition.Bottom);
                    else if (Salvar())
                    {
                        // Ok is set only after a successful save.
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private async Task PreencheTela()
        {
            // Defaults for a new entry: today's date from the context, and the sum of the trip's
            // expenses as the value.
            ovTXT_Data.Text = CRM.DAO.Contexto.Instance.DataHoraAtual.ToShortDateString();

            if (RegraViagem.viagem != null)
            {
                // The expense list is reloaded from the repository and overwrites the trip's copy;
                // for example, expenses of 100 and 50.50 show 150.50 formatted as currency.
                RegraViagem.viagem.listDespesaViagem = ViagemRepository.Instance.findDespesasViagem(RegraViagem.viagem.idViagem.Value);
                ovTXT_ValorRateio.Text = string.Format(configMonetario, "{0:C}", RegraViagem.viagem.listDespesaViagem.Sum(s => s.valor));
            }

            // Both -1 (new) and 0 skip the lookup, so the defaults stay on screen.
            if (adiantamentoViagem.idAdiantamentoViagem != -1 && adiantamentoViagem.idAdiantamentoViagem != 0)
            {
                // The list is the one ConsultaAdiantamentoActivity stored on the trip; when no
                // entry matches, adiantamentoViagem becomes null and the fields keep their
                // defaults.
                adiantamentoViagem = RegraViagem.viagem.listAdiantamentoViagem.Where(x =>
                {
                    return x.idAdiantamentoViagem == adiantamentoViagem.idAdiantamentoViagem;
                })
                .FirstOrDefault();

                if (adiantamentoViagem != null)
                {
                    ovTXT_Data.Text = adiantamentoViagem.data.ToShortDateString();
                    ovTXT_ValorRateio.Text = string.Format(configMonetario, "{0:C}", adiantamentoViagem.valor);
                }
            }
        }

        /// <summary>
        /// A validation failure returns false with no message from here; a rule failure shows Item2
        /// from SalvarOuAtualizar.
        /// </summary>
        private bool Salvar()
        {
            if (!AssociaValoresCampos())
                return false;

            var salvou = RegraAdiantamentoViagem.SalvarOuAtualizar(adiantamentoViagem);

            if (!salvou.Item1)
            {
                DCUtils.MostraMensagem(Resource.String.aviso, salvou.Item2, DCMessagePosition.Bottom);
                return false;
            }

            return true;

        }

        private bool AssociaValoresCampos()
        {
            if (!fv.Validate(FormElements))
                return false;

            adiantamentoViagem.idViagem = RegraViagem.viagem.idViagem.Value;
            adiantamentoViagem.idUsuario = RegraViagem.viagem.idUsuarioViagem;
            // The form validation above runs first, so the date text is expected to parse.
            adiantamentoViagem.data = ovTXT_Data.Text.ParseDateTime().Value;
            adiantamentoViagem.valor = ovTXT_ValorRateio.Text.ToDecimal();

            // An existing start of validity is kept even if the date field changes; only an empty
            // one takes the field's date, and an empty end takes the trip's arrival date.
            adiantamentoViagem.dataInicioVigencia = adiantamentoViagem.dataInicioVigencia ?? ovTXT_Data.Text.ParseDateTime();
            adiantamentoViagem.dataFimVigencia = adiantamentoViagem.dataFimVigencia ?? RegraViagem.viagem.dataChegada;

            // Last check, made against the trip's arrival date after all values are copied.
            if (!RegraAdiantamentoViagem.ValidaAdiantamento(adiantamentoViagem, RegraViagem.viagem.dataChegada))
                return false;

            return true;
        }

        private void ControlaComponentes()
        {
            // Fields are locked when the trip has a requisition or is already approved.
            fv.BloquearCampos(FormElements, RegraViagem.viagem.idViagemRequisicao.HasValue || RegraViagem.viagem.aprovada);
        }
    }
}
