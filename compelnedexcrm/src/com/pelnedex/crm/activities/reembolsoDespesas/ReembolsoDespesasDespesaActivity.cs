using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas
{
    /// <summary>
    /// A new expense of the request being edited: the marketing expense (DESPESASMARKETING, the
    /// active ones), its date, quantity and unit value. Saving adds it to the request's expenses
    /// (ReembolsoDespesasController.ContainerReembolsoDespesas), which the request's own save stores.
    /// </summary>
    [Activity(Label = "ReembolsoDespesasDespesaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ReembolsoDespesasDespesaActivity : CRMActivity
    {
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.reembolsoDespesa_TL_Parent);
        private CustomFormEditText ovTXT_Despesa => FindViewById<CustomFormEditText>(Resource.Id.reembolsoDespesa_TXT_Despesa);
        private CustomFormEditText ovTXT_Data => FindViewById<CustomFormEditText>(Resource.Id.reembolsoDespesa_TXT_Data);
        private CustomFormEditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id.reembolsoDespesa_TXT_Quantidade);
        private CustomFormEditText ovTXT_ValorUnitario => FindViewById<CustomFormEditText>(Resource.Id.reembolsoDespesa_TXT_ValorUnitario);

        private DespesasMarketing despesa;

        public ReembolsoDespesasDespesaActivity() : base(Resource.String.reembolso_despesas_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.reembolso_despesas_despesa);
            ovTXT_Data.Text = Contexto.Instance.DataHoraAtual.Date.ToShortDateString();
            ovTXT_Despesa.Click += (s, e) => abreSeletorPopup(Resource.String.reembolso_despesas_label_despesa, new DespesasMarketingDAO().GetListDespesasMarketing(), (View)s, (s1, e1) =>
            {
                despesa = ObjectTypeHelper.Cast<DespesasMarketing>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Despesa.Text = despesa.Descricao;
            });
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false, true);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            foreach (var id in new[] { Resource.Id.m_Salvar, Resource.Id.m_Excluir, Resource.Id.m_Relatorio, Resource.Id.m_Assinatura, Resource.Id.m_Imagem, Resource.Id.action_salvar, Resource.Id.menu_cancelar })
                menu.FindItem(id)?.SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_salvar)
            {
                Salvar();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void Salvar()
        {
            ovTL_Parent.RequestFocus();
            if (!fv.Validate(FormElements))
                return;

            ReembolsoDespesasController.ContainerReembolsoDespesas.Geral.Despesas.Add(new SolicitacaoReembolsoDespesas
            {
                IDDespesaMarketing = despesa.IDDespesaMarketing,
                DespesasEntidade = despesa,
                Data = ovTXT_Data.Text.ParseDateTime().Value,
                Quantidade = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(),
                ValorUnitario = ovTXT_ValorUnitario.Text.ToDecimal().GetValueOrDefault()
            });
            SetResult(Result.Ok);
            Finish();
        }
    }
}
