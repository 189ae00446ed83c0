using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.regras.referencias;
using com.pelnedex.crm.domain.referencia;
using com.pelnedex.crm.domain.referenciabancaria;
using com.pelnedex.crm.domain.referenciacomercial;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// One reference of the partner held by RegraParceiro (extra "Idreferencia"; none for a new
    /// one): who was consulted and, when given, the bank data (bank, branch, account) and the
    /// commercial data (first and last purchase, largest and last value, payment form). It is saved
    /// to or deleted from the partner's reference list in memory through RegraReferencias; the
    /// partner's save writes it.
    /// </summary>
    [Activity(Label = "ReferenciasActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ReferenciasActivity : CRMActivity
    {
        private AlertDialog.Builder builder;
        private TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.ovParent);
        private EditText TXT_Nome => FindViewById<EditText>(Resource.Id.TXT_ReferenciaNome);
        private EditText TXT_Telefone => FindViewById<EditText>(Resource.Id.TXT_ReferenciaTelefone);
        private EditText TXT_Fax => FindViewById<EditText>(Resource.Id.TXT_ReferenciaFax);
        private EditText TXT_Informante => FindViewById<EditText>(Resource.Id.TXT_ReferenciaInformante);
        private EditText TXT_Conceito => FindViewById<EditText>(Resource.Id.TXT_ReferenciaConceito);
        private EditText TXT_Banco => FindViewById<EditText>(Resource.Id.TXT_ReferenciaBanco);
        private EditText TXT_Agencia => FindViewById<EditText>(Resource.Id.TXT_ReferenciaAgencia);
        private EditText TXT_Conta => FindViewById<EditText>(Resource.Id.TXT_ReferenciaConta);
        private EditText TXT_DataPrimeiraCompra => FindViewById<EditText>(Resource.Id.TXT_ReferenciaDataPrimeiraCompra);
        private EditText TXT_ValorMaiorCompra => FindViewById<EditText>(Resource.Id.TXT_ReferenciaValorMaiorCompra);
        private EditText TXT_DataUltimaCompra => FindViewById<EditText>(Resource.Id.TXT_ReferenciaDataUltimaCompra);
        private EditText TXT_ValorUltimaCompra => FindViewById<EditText>(Resource.Id.TXT_ReferenciaValorUltimaCompra);
        private EditText TXT_FormaPagamento => FindViewById<EditText>(Resource.Id.TXT_ReferenciaFormaPagamento);

        private Referencia referencia = new Referencia();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_referencia_incluir);
            FormElements = el.ItensMenu(ovParent, false, false, false);

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("Idreferencia")))
            {
                var tuple = RegraReferencias.FindReferencia(Convert.ToInt64(Intent.GetStringExtra("Idreferencia")), true);
                if (!tuple.Item2)
                {
                    DCUtils.MostraMensagem(string.Empty, tuple.Item3);
                    return;
                }
                referencia = tuple.Item1;
                TXT_Nome.Text = referencia.Nome;
                TXT_Telefone.Text = referencia.Telefone;
                TXT_Fax.Text = referencia.Fax;
                TXT_Informante.Text = referencia.Informante;
                TXT_Conceito.Text = referencia.Conceito;
                TXT_Banco.Text = referencia.referenciabancaria?.Banco;
                TXT_Agencia.Text = referencia.referenciabancaria?.Agencia;
                TXT_Conta.Text = referencia.referenciabancaria?.Conta;
                TXT_DataPrimeiraCompra.Text = referencia.referenciacomercial?.Dataprimeiracompra?.ToShortDateString();
                TXT_ValorMaiorCompra.Text = referencia.referenciacomercial?.Valormaiorcompra?.ToString();
                TXT_DataUltimaCompra.Text = referencia.referenciacomercial?.Dataultimacompra?.ToShortDateString();
                TXT_ValorUltimaCompra.Text = referencia.referenciacomercial?.Valorultimacompra?.ToString();
                TXT_FormaPagamento.Text = referencia.referenciacomercial?.Formapagamento;
            }

            fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_tela_cadastro, menu);
            menu.FindItem(Resource.Id.btnSalvar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.btnApagar).SetVisible(referencia.Idreferencia != 0 && !RegraParceiro.parceiro.bloquearEdicao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.btnApagar:
                    abreConfirmacao(ref builder, Resource.String.confirmacao_apagar, Resource.String.confirmacao_msg_apagar, delegate (object s1, DialogClickEventArgs e1)
                    {
                        var tuple = RegraReferencias.Excluir(referencia.Idreferencia, true);
                        DCUtils.MostraMensagem(string.Empty, tuple.Item2);
                        SetResult(Result.Ok);
                        Finish();
                    }, delegate (object s1, DialogClickEventArgs e1) { });
                    break;
                case Resource.Id.btnSalvar:
                    if (SalvarOuAtualizar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public bool SalvarOuAtualizar()
        {
            if (!fv.Validate(FormElements))
                return false;

            referencia.Idparceiro = RegraParceiro.parceiro.idParceiro;
            referencia.Nome = TXT_Nome.Text;
            referencia.Telefone = TXT_Telefone.Text;
            referencia.Fax = TXT_Fax.Text;
            referencia.Informante = TXT_Informante.Text;
            referencia.Conceito = TXT_Conceito.Text;

            // The bank and commercial parts are kept only when one of their fields is filled.
            if (!string.IsNullOrEmpty(TXT_Banco.Text) || !string.IsNullOrEmpty(TXT_Agencia.Text) || !string.IsNullOrEmpty(TXT_Conta.Text))
            {
                referencia.referenciabancaria = referencia.referenciabancaria ?? new ReferenciaBancaria();
                referencia.referenciabancaria.Banco = TXT_Banco.Text;
                referencia.referenciabancaria.Agencia = TXT_Agencia.Text;
                referencia.referenciabancaria.Conta = TXT_Conta.Text;
            }
            else
                referencia.referenciabancaria = null;

            if (!string.IsNullOrEmpty(TXT_DataPrimeiraCompra.Text) || !string.IsNullOrEmpty(TXT_ValorMaiorCompra.Text) || !string.IsNullOrEmpty(TXT_DataUltimaCompra.Text)
                || !string.IsNullOrEmpty(TXT_ValorUltimaCompra.Text) || !string.IsNullOrEmpty(TXT_FormaPagamento.Text))
            {
                referencia.referenciacomercial = referencia.referenciacomercial ?? new ReferenciaComercial();
                referencia.referenciacomercial.Dataprimeiracompra = TXT_DataPrimeiraCompra.Text.ParseDateTime();
                referencia.referenciacomercial.Valormaiorcompra = string.IsNullOrEmpty(TXT_ValorMaiorCompra.Text) ? (decimal?)null : TXT_ValorMaiorCompra.Text.ToDecimalOrDefault();
                referencia.referenciacomercial.Dataultimacompra = TXT_DataUltimaCompra.Text.ParseDateTime();
                referencia.referenciacomercial.Valorultimacompra = string.IsNullOrEmpty(TXT_ValorUltimaCompra.Text) ? (decimal?)null : TXT_ValorUltimaCompra.Text.ToDecimalOrDefault();
                referencia.referenciacomercial.Formapagamento = TXT_FormaPagamento.Text;
            }
            else
                referencia.referenciacomercial = null;

            var tuple = RegraReferencias.SalvarOuAtualizar(referencia, true);
            DCUtils.MostraMensagem(string.Empty, tuple.Item2);
            return tuple.Item1;
        }
    }
}
