using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using com.pelnedex.arquitetura.regras.oportunidade;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using Java.Lang;
using Object = Java.Lang.Object;

namespace com.pelnedex.crm.adapters.oportunidade
{
    class ListOportunidadeAdapter : BaseExpandableListAdapter
    {
        Activity context;
        Dictionary<string, List<global::com.pelnedex.crm.domain.oportunidade.Oportunidade_Historico>> dados;

        public ListOportunidadeAdapter(Activity context, Dictionary<string, List<global::com.pelnedex.crm.domain.oportunidade.Oportunidade_Historico>> dados)
        {
            this.context = context;
            this.dados = dados;
        }
        public override bool HasStableIds => false;
        public override int GroupCount => dados.Count();

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override Object GetGroup(int groupPosition)
        {
            return dados.ElementAt(groupPosition).Key;
        }
        
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            string groupName = GetGroup(groupPosition).ToString();

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ConsultaOportunidade_historico_group, null);
            }

            var txtGrupoDataAtividade = convertView.FindViewById<TextView>(Resource.Id.historico_grupo_dataAtividade);
            txtGrupoDataAtividade.Text = groupName;

            return convertView;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return dados.ElementAt(groupPosition).Value.Count();
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override Object GetChild(int groupPosition, int childPosition)
        {
            return "";
        }
        
        private DateTime dateTime_atual;
        public override View GetChildView(int groupPosition, int childPosition,
                bool isLastChild, View convertView, ViewGroup parent)
        {
            var grupo = dados.ElementAt(groupPosition);
            var item = grupo.Value.ElementAt(childPosition);
            
            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ConsultaOportunidade_historico_child, null);
            }

            var txtTituloOperacao = convertView.FindViewById<TextView>(Resource.Id.consultaoportunidade_historico_child_txttitulooperacao);
            var txtValorNovo = convertView.FindViewById<TextView>(Resource.Id.consultaoportunidade_historico_child_txtvalornovo);
            var txtNomeOperacão = convertView.FindViewById<TextView>(Resource.Id.consultaoportunidade_historico_child_nomeoperacao);
            var txtHora = convertView.FindViewById<TextView>(Resource.Id.consultaoportunidade_historico_child_hora);
            var txtDia = convertView.FindViewById<TextView>(Resource.Id.consultaoportunidade_historico_child_txtdia);
            var txtidDetalheAcao = convertView.FindViewById<TextView>(Resource.Id.consultaoportunidade_historico_txtidDetalheAcao);
            var txtidAcao_txtofflineIda = convertView.FindViewById<TextView>(Resource.Id.consultaoportunidade_historico_txtidAcao_txtofflineIda);
            var txtIconesdeServico = convertView.FindViewById<TextView>(Resource.Id.consultaoportunidade_historico_child_servicoAgendado);
            var wvValorNovo = convertView.FindViewById<WebView>(Resource.Id.consultaoportunidade_historico_child_wvvalornovo);

            if (dateTime_atual.Date != item.DataHora.Date || childPosition == 0)
            {
                dateTime_atual = item.DataHora;
                convertView.FindViewById<TableRow>(Resource.Id.consultaoportunidade_historico_tlrow_dattxt).Visibility = ViewStates.Visible;
                convertView.FindViewById<TextView>(Resource.Id.ConsultaOportunidade_historico_child_txtDataAtualizacao).Text = item.DataHora.ToShortDateString();
            }
            else
            {
                convertView.FindViewById<TableRow>(Resource.Id.consultaoportunidade_historico_tlrow_dattxt).Visibility = ViewStates.Gone;
            }

            if (string.IsNullOrEmpty(item.titulo))
            {
                var txt = RegraOportunidade.GetTipoOperacaoOportunidade(item.TipoOperacao);
                txtTituloOperacao.Visibility = txt.IsNullOrEmpty() ? ViewStates.Gone : ViewStates.Visible;
                txtTituloOperacao.Text = txt;
            }
            else
            {
                txtTituloOperacao.Visibility = item.titulo.IsNullOrEmpty() ? ViewStates.Gone : ViewStates.Visible;
                txtTituloOperacao.Text = item.titulo;
            }

            if (item.ValorNovo.IsNullOrEmpty())
            {
                txtValorNovo.Visibility = ViewStates.Gone;
                wvValorNovo.Visibility = ViewStates.Gone;
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(item.ValorNovo, "(?<=>).*?(?=<)"))
            {
                txtValorNovo.Visibility = ViewStates.Gone;
                wvValorNovo.Visibility = ViewStates.Visible;
                string valor = item.ValorNovo;

                if (item.ValorNovo.Contains("<html"))
                {
                    valor = valor.Replace("<html", "<html style=\" display: inline-block !important;\"");
                }
                else
                {
                    valor = "<div style=\" display: inline-block !important;\">" + valor + "</div>";
                }

                wvValorNovo.LoadDataWithBaseURL("", valor, "text/html", "UTF-8", "");
                wvValorNovo.SetInitialScale(130);
            }
            else
            {
                wvValorNovo.Visibility = ViewStates.Gone;
                txtValorNovo.Visibility = ViewStates.Visible;
                txtValorNovo.Text = item.ValorNovo;
            }

            txtIconesdeServico.Typeface = utils.Typefaces.get(context, "fonts/fontawesome-webfont.ttf");
            if (item.ServicoIcons != null)
            {
                string icones = "";
                foreach (var itemservico in item.ServicoIcons)
                {
                    icones = icones + FAUtil.GetCheatSheet(itemservico) + "  ";
                }
                txtIconesdeServico.Text = icones;
                txtIconesdeServico.Visibility = ViewStates.Visible;
            }
            else
            {
                txtIconesdeServico.Visibility = ViewStates.Gone;
            }

            txtNomeOperacão.Text = item.TipoOperacao == 30 ? "Nota" : item.TipoOperacao == 100 ? "Atividade" : item.TipoOperacao == 120 ? (item.IDOportunidade_Historico != 0 ?  "Realizado" : "Agendado") : "" ;

            if (item.TipoOperacao == 100)
            {
                txtValorNovo.Text = txtValorNovo.Text + RegraOportunidade.GetServicoAtendimentoObservacao(item.idObjeto);
            }

            txtHora.Text =  !txtNomeOperacão.Text.IsNullOrEmpty() ? (item.TipoOperacao != 120 ? " : " + item.DataHora.ToString("HH:mm") : ( (item.IDOportunidade_Historico!=0 ? "dia " : "para ") +  item.DataHora.ToShortDateString())) : "" ;
            txtidDetalheAcao.Text = item.idObjeto + "";
            txtidAcao_txtofflineIda.Text = item.IDOportunidade_Historico != 0 ? item.IDOportunidade_Historico.ToString() : "";
            txtDia.Text = FAUtil.GetCheatSheet(RegraOportunidade.GetTipoOperacaoOportunidadeIcone(item.TipoOperacao));
            txtDia.SetTypeface(utils.Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), TypefaceStyle.Normal);
            

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }
}
