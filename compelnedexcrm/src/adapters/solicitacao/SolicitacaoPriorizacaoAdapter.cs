using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.sincronizacao.solicitacao;
using com.pelnedex.crm.arquitetura.repository.itemquestionariosolicitacao;
using com.pelnedex.crm.domain.itemquestionariosolicitacao;
using com.pelnedex.crm.domain.solicitacaonivelpriorizacao;
using com.pelnedex.crm.utils;
using Java.Lang;
using static Android.Widget.RadioGroup;

namespace com.pelnedex.crm.adapters.solicitacao
{
    class SolicitacaoPriorizacaoAdapter : ArrayAdapter<ItemQuestionarioSolicitacao>, IOnCheckedChangeListener
    {
        private SolicitacaoPriorizacaoActivity context;
        private List<ItemQuestionarioSolicitacao> itens { get; set; }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Questao;
            internal RadioGroup ovRG_PriorizacaoGrupo01;
            internal RadioGroup ovRG_PriorizacaoGrupo02;
        }

        public SolicitacaoPriorizacaoAdapter(SolicitacaoPriorizacaoActivity context, List<ItemQuestionarioSolicitacao> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<ItemQuestionarioSolicitacao>());
        }


        public override global::System.Int32 Count
        {
            get { return itens.Count; }
        }

        public override Int64 GetItemId(Int32 position)
        {
            return position;
        }

        public override View GetView(Int32 position, View convertView, ViewGroup parent)
        {
            ItemQuestionarioSolicitacao item = itens[position];

            ViewHolder viewHolder;

            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.ItemListaPriorizacao, null);
                viewHolder.ovTXT_Questao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Questao);
                viewHolder.ovRG_PriorizacaoGrupo01 = convertView.FindViewById<RadioGroup>(Resource.Id.ovRG_PriorizacaoGrupo01);
                viewHolder.ovRG_PriorizacaoGrupo02 = convertView.FindViewById<RadioGroup>(Resource.Id.ovRG_PriorizacaoGrupo02);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            viewHolder.ovTXT_Questao.Text = item.Ordem + " - " + item.Descricao;
            viewHolder.ovRG_PriorizacaoGrupo01.Tag = new JavaObject<ItemQuestionarioSolicitacao>(item);
            viewHolder.ovRG_PriorizacaoGrupo02.Tag = new JavaObject<ItemQuestionarioSolicitacao>(item);
            viewHolder.ovRG_PriorizacaoGrupo01.SetOnCheckedChangeListener(this);
            viewHolder.ovRG_PriorizacaoGrupo02.SetOnCheckedChangeListener(this);

            if (item.ValorInformado != 0M)
            {
                if (item.ValorInformado <= 5)
                {
                    var viewChild = viewHolder.ovRG_PriorizacaoGrupo01.GetChildAt(Convert.ToInt32(item.ValorInformado - 1));
                    if (viewChild is RadioButton)
                    {
                        (viewChild as RadioButton).Checked = true;
                    }
                }
                else
                {
                    var viewChild = viewHolder.ovRG_PriorizacaoGrupo02.GetChildAt(Convert.ToInt32(item.ValorInformado - 6));
                    if (viewChild is RadioButton)
                    {
                        (viewChild as RadioButton).Checked = true;
                    }
                }
            }



            return convertView;
        }

        public void OnCheckedChanged(RadioGroup group, int checkedId)
        {
            View viewPai = (LinearLayout)group.Parent;
            RadioGroup OV_RG_PriorizacaoGrupo01 = viewPai.FindViewById<RadioGroup>(Resource.Id.ovRG_PriorizacaoGrupo01);
            RadioGroup OV_RG_PriorizacaoGrupo02 = viewPai.FindViewById<RadioGroup>(Resource.Id.ovRG_PriorizacaoGrupo02);

            RadioButton radioButtonValor = null;
            JavaObject<ItemQuestionarioSolicitacao> itemQuestionarioSolicitacaoObject = null;

            if (group.Id == OV_RG_PriorizacaoGrupo01.Id)
            {
                OV_RG_PriorizacaoGrupo02.SetOnCheckedChangeListener(null);
                OV_RG_PriorizacaoGrupo02.ClearCheck();
                OV_RG_PriorizacaoGrupo02.SetOnCheckedChangeListener(this);
                radioButtonValor = OV_RG_PriorizacaoGrupo01.FindViewById<RadioButton>(checkedId);
            }

            if (group.Id == OV_RG_PriorizacaoGrupo02.Id)
            {
                OV_RG_PriorizacaoGrupo01.SetOnCheckedChangeListener(null);
                OV_RG_PriorizacaoGrupo01.ClearCheck();
                OV_RG_PriorizacaoGrupo01.SetOnCheckedChangeListener(this);
                radioButtonValor = OV_RG_PriorizacaoGrupo02.FindViewById<RadioButton>(checkedId);
            }

            itemQuestionarioSolicitacaoObject = (JavaObject<ItemQuestionarioSolicitacao>)group.Tag;
            CalcularNivelPriorizacao(itemQuestionarioSolicitacaoObject, radioButtonValor, itens);
        }


        async void CalcularNivelPriorizacao(JavaObject<ItemQuestionarioSolicitacao> itemQuestionarioSolicitacao, RadioButton radioButtonValor, List<ItemQuestionarioSolicitacao> itens)
        {


            itens.Where(s => s.IdItemQuestionarioSolicitacao == itemQuestionarioSolicitacao.Value.IdItemQuestionarioSolicitacao).FirstOrDefault().Valor = itemQuestionarioSolicitacao.Value.Peso * Convert.ToDecimal(radioButtonValor.Text);
            itens.Where(a => a.IdItemQuestionarioSolicitacao == itemQuestionarioSolicitacao.Value.IdItemQuestionarioSolicitacao).FirstOrDefault().ValorMarcado = Convert.ToDecimal(radioButtonValor.Text);

            decimal ValorCalculado = itens.Sum(s => s.Valor);

            SolicitacaoNivelPriorizacao solicitacaoNivelPriorizacao = await ItemQuestionarioSolicitacaoRepository.Instance.GetDescricaoNivelPriorizacao(ValorCalculado, itemQuestionarioSolicitacao.Value.IdTipoSolicitacao);

            if (solicitacaoNivelPriorizacao != null)
            {
                context.FindViewById<EditText>(Resource.Id.ovETX_DescricaoTEMP).Text = solicitacaoNivelPriorizacao.Descricao;
            }
        }
    }
}
