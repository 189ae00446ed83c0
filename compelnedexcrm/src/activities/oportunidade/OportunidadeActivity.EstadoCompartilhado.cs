/*
 * Holds state shared by every instance of the opportunity screen in static fields, plus a few
 * helpers that fill in or act on that state. Two dialog handlers end a save flow: one first opens
 * the agenda screen for the current opportunity, and both then show the saved message and refresh
 * the screen. GetOportunidadeMotivoNaoFechamento brings a stored non-closing reason into an
 * opportunity object. It either updates that object's existing reason in place or clears it when
 * nothing is stored.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using _CRM = global::com.pelnedex.crm;
using com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.tipoorigemclienteoportunidade;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.com.pelnedex.crm.fragments.oportunidade;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using CRM_Mobile.Domain.com.pelnedex.cm.domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Timers;
using static com.pelnedex.crm.arquitetura.repository.oportunidade.OportunidadeRepository;
using Exception = System.Exception;
using Timer = System.Timers.Timer;
using CRM;
using CRM.Integracao;
using System.Security.Policy;
using Android.Net;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils;
using Oportunidade = com.pelnedex.crm.domain.oportunidade.Oportunidade;

namespace com.pelnedex.crm.activities.oportunidade
{
    public partial class OportunidadeActivity : CRMActivity, Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// Static, so its value survives between activity instances and is shared by all of them;
        /// it starts at 0.
        /// </summary>
        public static int posAtual = 0;

        /// <summary>
        /// Static list shared by all instances; it starts empty rather than null, so code can
        /// enumerate it before anything is loaded.
        /// </summary>
        public static List<global::com.pelnedex.crm.domain.oportunidade.Oportunidade_Funil_Etapa> etapas = new List<global::com.pelnedex.crm.domain.oportunidade.Oportunidade_Funil_Etapa>();
        /// <summary>
        /// Static opportunity shared by all instances; it starts as an empty object, not null.
        /// </summary>
        public static global::com.pelnedex.crm.domain.oportunidade.Oportunidade oportunidade
            = new global::com.pelnedex.crm.domain.oportunidade.Oportunidade();

        /// <summary>
        /// Static and null until something assigns it, so readers must allow for null.
        /// </summary>
        private static List<ItemSeletorAcao> acoes = null;

        /// <summary>
        /// Static flag, false by default, shared across activity instances.
        /// </summary>
        public static bool bloqueiaSalvamento = false;
       
        /// <summary>
        /// Matches a status type whose description equals the status text field exactly
        /// (case-sensitive); Descricao must not be null, because Equals is called on it.
        /// </summary>
        private bool Predicate(Oportunidade_Tipo_Status x) =>
            x.Descricao.Equals(this.ovTXT_Tipo_Status.Text);
        /// <summary>
        /// Dialog action that opens the agenda for the current opportunity and then refreshes this
        /// screen.
        /// </summary>
        void Snackbar_Action(object s1, DialogClickEventArgs e1)
        {
            Intent i = null;

            i = new Intent(this, typeof(global::com.pelnedex.crm.activities.agenda.AgendaActivity));

            // The agenda screen receives the opportunity id as an int extra under the key
            // "idOportunidade".
            i.PutExtra("idOportunidade", Convert.ToInt32(idOportunidade));

            // StartActivityForResult returns at once, so the refresh on the next line runs before
            // the agenda screen finishes, not after it.
            StartActivityForResult(i, 0);
            MostraMsgSalvoEAtualizaTela();

        }

        /// <summary>
        /// Dialog action that only refreshes, without opening the agenda.
        /// </summary>
        void SnackbarPadrao_Action(object s1, DialogClickEventArgs e1)
        {
            MostraMsgSalvoEAtualizaTela();
        }


        /// <summary>
        /// Loads the stored non-closing reason for op.IDOportunidade and mirrors it onto op, so op
        /// reflects the stored state after the call.
        /// </summary>
        private void GetOportunidadeMotivoNaoFechamento(Oportunidade op)
        {
            // The business object is built with two null arguments and queried only by the
            // opportunity id.
            var dbValue = new OportunidadeMotivoNaoFechamentoBO(null, null).GetPorIDOportunidade(op.IDOportunidade);

            if (dbValue is not null)
            {
                // Reuses an existing reason object when there is one, so other references to it
                // see the new values; it creates one only when none exists.
                op.MotivoNaoFechamento ??= new CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade.OportunidadeMotivoNaoFechamento();
                op.MotivoNaoFechamento.IDOportunidade = dbValue.IDOportunidade;
                op.MotivoNaoFechamento.IDOportunidadeMotivo = dbValue.IDOportunidadeMotivo;
                op.MotivoNaoFechamento.IDOportunidadeMotivoDescricao = dbValue.IDOportunidadeMotivoDescricao;
                op.MotivoNaoFechamento.IDOportunidadeMotivoNaoFechamento = dbValue.IDOportunidadeMotivoNaoFechamento;
                op.MotivoNaoFechamento.DescricaoMotivoNaoFechamento = dbValue.DescricaoMotivoNaoFechamento;
                op.MotivoNaoFechamento.IDGRupo = dbValue.IDGRupo;
                op.MotivoNaoFechamento.IDMarca = dbValue.IDMarca;
                op.MotivoNaoFechamento.IDProduto = dbValue.IDProduto;
                op.MotivoNaoFechamento.ComprouDaConcorrencia = dbValue.ComprouDaConcorrencia;
                op.MotivoNaoFechamento.IDEmpresaconcorrente = dbValue.IDEmpresaconcorrente;
                op.MotivoNaoFechamento.PrecoConcorrente = dbValue.PrecoConcorrente;
                op.MotivoNaoFechamento.IDDiferencialCondicaoDePagamento = dbValue.IDDiferencialCondicaoDePagamento;
                op.MotivoNaoFechamento.IDOrigemCompra = dbValue.IDOrigemCompra;
                op.MotivoNaoFechamento.IDMotivoDesistencia = dbValue.IDMotivoDesistencia;
                op.MotivoNaoFechamento.PretendeComprarNoFuturo = dbValue.PretendeComprarNoFuturo;
                op.MotivoNaoFechamento.TempoMes = dbValue.TempoMes;
                op.MotivoNaoFechamento.ProgramarAlerta = dbValue.ProgramarAlerta;
                op.MotivoNaoFechamento.IDTipoInsatisfacao = dbValue.IDTipoInsatisfacao;
                op.MotivoNaoFechamento.IDDepartamentoGeradorInsatisfacao = dbValue.IDDepartamentoGeradorInsatisfacao;
                op.MotivoNaoFechamento.IDTipoIndeferimentoCredito = dbValue.IDTipoIndeferimentoCredito;
                op.MotivoNaoFechamento.IDBancoCooperativa = dbValue.IDBancoCooperativa;
                op.MotivoNaoFechamento.IDProdutoConcorrente = dbValue.IDProdutoConcorrente;

                // The description fields are copied alongside the ids, so the screen can show text
                // without looking each id up again.
                op.MotivoNaoFechamento.IDGRupoDescricao = dbValue.IDGRupoDescricao;
                op.MotivoNaoFechamento.IDMarcaDescricao = dbValue.IDMarcaDescricao;
                op.MotivoNaoFechamento.IDProdutoDescricao = dbValue.IDProdutoDescricao;
                op.MotivoNaoFechamento.IDEmpresaconcorrenteDescricao = dbValue.IDEmpresaconcorrenteDescricao;
                op.MotivoNaoFechamento.IDDiferencialCondicaoDePagamentoDescricao = dbValue.IDDiferencialCondicaoDePagamentoDescricao;
                op.MotivoNaoFechamento.IDOrigemCompraDescricao = dbValue.IDOrigemCompraDescricao;
                op.MotivoNaoFechamento.IDMotivoDesistenciaDescricao = dbValue.IDMotivoDesistenciaDescricao;
                op.MotivoNaoFechamento.IDTipoInsatisfacaoDescricao = dbValue.IDTipoInsatisfacaoDescricao;
                op.MotivoNaoFechamento.IDDepartamentoGeradorInsatisfacaoDescricao = dbValue.IDDepartamentoGeradorInsatisfacaoDescricao;
                op.MotivoNaoFechamento.IDTipoIndeferimentoCreditoDescricao = dbValue.IDTipoIndeferimentoCreditoDescricao;
                op.MotivoNaoFechamento.IDBancoCooperativaDescricao = dbValue.IDBancoCooperativaDescricao;
                op.MotivoNaoFechamento.Ano = dbValue.Ano;

                op.MotivoNaoFechamento.IndisponibilidadeDeEstoque = dbValue.IndisponibilidadeDeEstoque;
                op.MotivoNaoFechamento.IDProdutoConcorrenteDescricao = dbValue.IDProdutoConcorrenteDescricao;
            }
            else
            {
                // With no stored reason, any reason left on op from before is dropped rather than
                // kept.
                op.MotivoNaoFechamento = null;
            }
        }
    }
}
