/*
 * Shows a trip's expenses summed per expense type. CarregaLista reloads the trip's expenses from
 * the repository into the shared RegraViagem.viagem.listDespesaViagem, groups them by description
 * and id, and lists one row per group with its total and count. It also shows the overall total
 * and the number of entries. It runs on create and again when request code 0 returns Ok.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.viagem;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.contracts.viagem;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.pelnedex.crm.activities.viagem
{

    [Activity(Label = "ConsultaResumoDespesaViagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaResumoDespesaViagemActivity : CRMActivity
    {
        /// <summary>
        /// Convert.ToInt64 of a missing extra (null string) gives 0, so the repository is then
        /// queried with id 0.
        /// </summary>
        long? idViagem;

        #region Elements
        ListView ovLV_Despesas { get { return FindViewById<ListView>(Resource.Id.lvDespesas); } }
        LinearLayout ovEmpty { get { return FindViewById<LinearLayout>(Resource.Id.llEmpty); } }

        #endregion
        #region DAO's

        IViagemRepository repViagem = ViagemRepository.Instance;
        NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true);
        #endregion


        public ConsultaResumoDespesaViagemActivity() : base(Resource.String.TRDZ_ResumoDespesa, "", false, false)
        {

        }
        #region Methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.layout_consulta_resumo_despesa_viagem_activity);            

            this.idViagem = Convert.ToInt64(this.Intent.GetStringExtra("idViagem"));

            CarregaLista();

        }

        public void CarregaLista()
        {
            // Replaces the shared list that other trip screens also read, discarding any unsaved
            // in-memory changes held in it.
            RegraViagem.viagem.listDespesaViagem = repViagem.findDespesasViagem((long)idViagem);

            // No filter on deleted expenses here. Example: expenses A 10, A 15 and B 5 give rows A
            // 25 count 2 and B 5 count 1.
            var lista = RegraViagem.viagem.listDespesaViagem.AsEnumerable()
                .GroupBy(p => new { DESCRICAODESPESA = p.despesa_descricao, IDDESPESA= p.idDespesa })
                 .Select(r => new {
                     r.Key.IDDESPESA,
                     r.Key.DESCRICAODESPESA,
                     valor = r.Sum(s => s.valor),
                     quantidade = r.Count()
                 }).ToList();

            // Cleared but not refilled by this method.
            RegraViagem.viagem.listResumoDespesaViagem = null;
            List<DespesaViagem> ListaNova = new List<DespesaViagem>(); 
            decimal valor = 0;
            int quantidade = 0;

            for (int i = 0; i < lista.Count; i++)
            {
                // Summary rows reuse DespesaViagem, with quantidade holding the group's entry
                // count as a decimal.
                DespesaViagem despesaViagem = new DespesaViagem();
                despesaViagem.idDespesa = lista[i].IDDESPESA;
                despesaViagem.despesa_descricao = lista[i].DESCRICAODESPESA;
                despesaViagem.valor = lista[i].valor;
                despesaViagem.quantidade = Convert.ToDecimal(lista[i].quantidade);
                // Running totals; in the example they end at 30 and 3.
                valor = valor + lista[i].valor;
                quantidade = quantidade + lista[i].quantidade;
                ListaNova.Add(despesaViagem);

            }

            ovLV_Despesas.Adapter = new DespesaAdapter(this, ListaNova);
            FindViewById<TextView>(Resource.Id.txtTotalDespesa).Text = String.Format(configMonetaria, "{0:C}", valor);
            // The count is appended directly after the resource text with no separator added.
            FindViewById<TextView>(Resource.Id.txtNrLancamentos).Text = GetString(Resource.String.TRDZ_NrLancamentos) + quantidade.ToString();
            // The empty view shows only when no group was produced.
            if (ovLV_Despesas.Adapter.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }

            MenuInflater.Inflate(Resource.Menu.menu_crm_comum, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only request code 0 with Ok triggers a reload from the repository.
            if (requestCode == 0 && resultCode == Result.Ok)
                CarregaLista();
        }
        #endregion
    }
}
