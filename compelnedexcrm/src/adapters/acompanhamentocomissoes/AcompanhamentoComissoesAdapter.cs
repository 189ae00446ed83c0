using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using System.Collections;
using com.pelnedex.crm.arquitetura.cm.geral;

using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.acompanhamentocomissoes;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using CommunityToolkit.Mvvm.Messaging;
using CRM.Entidades.entidades;
using DCExtension = System.DCExtension;
using com.pelnedex.crm.activities.pedido;
using CRM.Regras.regras;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.domain.safra;
using global::com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.activities.parceiro;
using Atendimento = com.pelnedex.crm.domain.atendimento.Atendimento;

namespace com.pelnedex.crm.adapters.acompanhamentocomissoes
{
    /// <summary>
    /// 01 - AcompanhamentoComissoesAdapter
    /// </summary>
    public class AcompanhamentoComissoesAdapter : ArrayAdapter<HistoricoPagamentosDeComissao> //“Item” da fonte de dados
    {
        private static NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.Moeda);
        private Activity context;
        public List<HistoricoPagamentosDeComissao> items { get; set; }

        public AcompanhamentoComissoesAdapter(Activity context, List<HistoricoPagamentosDeComissao> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<HistoricoPagamentosDeComissao>());
        }

        public override int Count
		{//Temos que informar a quantidade de “linhas” na fonte de dados
			get
			{
				return items.Count;
			}
		}

        public override long GetItemId (int position)
		{
			return position;
		}

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            HistoricoPagamentosDeComissao item = items[position];
            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.grid_com_dupla_coluna, null);
            }
            TextView item_txtDescricao = view.FindViewById<TextView>(Resource.Id.item_txtDescricao);
            TextView item_txtValor = view.FindViewById<TextView>(Resource.Id.item_txtValor);
            
            item_txtDescricao.Text = "Comissão paga " + (item.descricaoPagamento.ToUpper() == "ADIANTAMENTO" ? "adiantada " : "")
                                      + "em " + item.dataPagamentoComissao.ToShortDateString();
            item_txtValor.Text = string.Format(configMonetaria, "{0:C}", item.valorPago);
            return view;
        }
    }
}
