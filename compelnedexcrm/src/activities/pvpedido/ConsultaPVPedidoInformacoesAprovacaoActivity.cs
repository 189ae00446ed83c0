using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Shows the approval history of the current PVPedidoController order: the approval rounds
    /// (blocks of the order, by the date and time they were raised), each with its stages and, per
    /// stage, the approvals of the users of the stage's role, through PVPedidoInformacoesAprovacaoAdapter.
    /// </summary>
    [Activity(Label = "ConsultaPVPedidoInformacoesAprovacaoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoInformacoesAprovacaoActivity : CRMActivity
    {
        private ExpandableListView ovELV_InformacoesAprovacao => FindViewById<ExpandableListView>(Resource.Id.ovELV_InformacoesAprovacao);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.consulta_pvpedido_informacoesaprovacao);

            await PreencheTela();
        }

        private async Task PreencheTela()
        {
            try
            {
                var pvPedido = PVPedidoController.pvPedido;
                var linhas = await Task.Run(() => new ContainerBuscaPVPedidoInformacoesAprovacaoBO().CarregaDadosInformacaoAprovacao(pvPedido.IDPVPedido, null));
                var informacoes = MontaInformacoesAprovacao(linhas, pvPedido.Situacao.GetEnumDescription());
                var adapter = new PVPedidoInformacoesAprovacaoAdapter(this, informacoes);

                RunOnUiThread(() =>
                {
                    ovELV_InformacoesAprovacao.SetAdapter(adapter);
                    // Only the latest round starts open.
                    if (informacoes.Count > 0)
                        ovELV_InformacoesAprovacao.ExpandGroup(informacoes.Count - 1);
                    empty.Visibility = informacoes.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
        }

        /// <summary>
        /// Groups the query rows (one per stage and role user) into rounds by the stage's date and
        /// time, and each round into its stages; a stage's approvals are its rows, each carrying the
        /// role's users.
        /// </summary>
        private static List<ContainerInformacoesAprovacao> MontaInformacoesAprovacao(List<ContainerBuscaPVPedidoInformacoesAprovacao> linhas, string situacaoPedido)
        {
            return linhas
                .GroupBy(l => l.DATAHORA?.ToString("dd/MM/yyyy HH:mm") ?? "")
                .Select(rodada => new ContainerInformacoesAprovacao
                {
                    DataHoraAprovacao = rodada.Key,
                    Situacao = situacaoPedido,
                    InformacoesEtapa = rodada
                        .GroupBy(l => l.IDPVPedidoBloqueioEtapa)
                        .Select(etapa =>
                        {
                            var aprovacoes = etapa.ToList();
                            var usuariosPapel = aprovacoes
                                .GroupBy(a => a.IDUSUARIOPAPELPROCESSO)
                                .Select(u => new Usuario { IDUsuario = u.Key, Nome = u.First().UsuarioPapelProcesso })
                                .ToList();
                            aprovacoes.ForEach(a => a.ListUsuariosPapel = usuariosPapel);
                            var primeira = aprovacoes.First();
                            return new ContainerInformacoesAprovacaoEtapa
                            {
                                IDPVPedidoBloqueioEtapa = etapa.Key,
                                EtapaDescricao = primeira.DESCRICAOETAPA,
                                Situacao = primeira.SITUACAO.HasValue
                                    ? ((PedidoVendaBloqueioAprovacaoSituacao)primeira.SITUACAO.Value).GetEnumDescription()
                                    : Drarator.Commom.TZ.TXT_APROVACAO_SITUACAOETAPAPENDENTE(),
                                Aprovacoes = aprovacoes
                            };
                        })
                        .ToList()
                })
                .ToList();
        }
    }
}
