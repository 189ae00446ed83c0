/*
 * Validates an atendimento before it is saved and, when asked, sends the user on to register an
 * opportunity. ValidarAtendimento runs checks in order: the form, the retroactive date rule,
 * partner selection, date and time, and, for changed records, the distance rule in
 * AtendeRegraDistancia. That rule compares the device position in CRM_GPS.coordenadas with the
 * nearest local, the nearest propriedade, or the croqui polygons checked by
 * LatLgnNoPerimetroDaPropriedade. VerificaSeChamaCadastroOportunidade awaits the funnel dialog
 * built by AbrirSeletorFunil, then saves and opens the opportunity screen. Most state is shared
 * through the static RegraAtendimento.atendimento and the activity's selected partner, type and
 * local fields.
 */
#pragma warning disable 0219, 0108

using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using Android;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.tipoatendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimentoimagem;
using com.pelnedex.crm.domain.resultado;
using System.Linq.Expressions;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using Android.Text.Format;
using com.pelnedex.crm.arquitetura.repository.tipoatendimento;
using Android.Support.V4.Content;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.domain.idioma;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using Java.Nio.Channels;
using Java.Lang;
using Android.Net;
using com.pelnedex.crm.arquitetura.repository.produto;
using OsmSharp.Math.Geo;
using Android.Support.V7.App;
using Android.Util;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.regras.croqui;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.utils.maps;
using Map = System.Collections.Generic.Dictionary<string, object>;
using Android.Media;

namespace com.pelnedex.crm.activities.atendimento{
	public partial class AtendimentoActivity : CRMActivity
	{
        /// <summary>
        /// Acts only when not saving ahead of time, the caller asks for the opportunity alert, and
        /// at least one non-deleted service has HabilitarMsgNovaOportunidade set; otherwise it
        /// returns without saving or opening anything.
        /// </summary>
        private async Task VerificaSeChamaCadastroOportunidade(bool salvandoAntecipado, bool verificaAlertaOportunidade,bool IsExibirAlertaAgenda_AtendimentoEOportunidade, bool VerificarAlertaAgenda, bool verificarAgendaPendente)
        {

            if ((!salvandoAntecipado && RegraAtendimento.atendimento.listServicoAtendimento != null &&
                RegraAtendimento.atendimento.listServicoAtendimento.Any(x => x.HabilitarMsgNovaOportunidade && !x.excluido) && verificaAlertaOportunidade))
            {
                // Suspends until the user presses one of the two dialog buttons; the Não button
                // yields null, and then nothing is saved or opened here.
                var funil = await AbrirSeletorFunil(oportunidadeFunilFiltros,  IsExibirAlertaAgenda_AtendimentoEOportunidade,  VerificarAlertaAgenda,  verificarAgendaPendente);
                
                if(funil != null)
                {
                    // The funnel has already been chosen, so the save that follows receives false
                    // for the opportunity alert flag.
                    verificaAlertaOportunidade = false;
                    await SalvarOuAtualizar(salvandoAntecipado, verificarAgendaPendente, VerificarAlertaAgenda, verificaAlertaOportunidade);

                    
                    // The ids go out as int extras through Convert.ToInt32, so a null idLocal
                    // reaches the opportunity screen as 0; posicaoAtual is sent as -1.
                    var intent = new Intent(this, typeof(global::com.pelnedex.crm.activities.oportunidade.OportunidadeActivity));

                    intent.PutExtra("idFunil", Convert.ToInt32(funil.Funil.IDOportunidade_Funil) );
                    intent.PutExtra("idParceiro", Convert.ToInt32(RegraAtendimento.atendimento.idParceiro));
                    intent.PutExtra("idLocal", Convert.ToInt32(RegraAtendimento.atendimento.idLocal));
                    intent.PutExtra("posicaoAtual", -1);
                    
                    DroidUtils.AbreActivity(intent);
                }
            }

        }

        /// <summary>
        /// Turns a modal dialog into an awaitable Task through a TaskCompletionSource that only the
        /// two button handlers complete. The parameter is reused as the current selection: a null
        /// argument becomes an empty filter, and the picker callback replaces this captured
        /// variable, so the Sim handler reads the latest funnel.
        /// </summary>
        public Task<OportunidadeFunilFiltros> AbrirSeletorFunil(OportunidadeFunilFiltros oportunidadeFunilFiltros, bool IsExibirAlertaAgenda_AtendimentoEOportunidade, bool VerificarAlertaAgenda, bool verificarAgendaPendente)
        {
            oportunidadeFunilFiltros = oportunidadeFunilFiltros ?? new OportunidadeFunilFiltros();

            TaskCompletionSource<OportunidadeFunilFiltros> tcs = new TaskCompletionSource<OportunidadeFunilFiltros>();

            View view = null;
            try
            {
                using (var layoutInflater = this.LayoutInflater)
                {
                    using (view = layoutInflater.Inflate(Resource.Layout.atendimento_seletor_funil, null))
                    {
                        EditText ovTXT_Funil = view.FindViewById<EditText>(Resource.Id.ovTXT_Funil);

                        TextView textoTodosOsFunil = view.FindViewById<TextView>(Resource.Id.textoTodosOsFunil);
                        // The prompt text is the selecionaUmFunil resource formatted with the
                        // partner nomenclature.
                        textoTodosOsFunil.Text = string.Format(GetString(Resource.String.selecionaUmFunil), nomenclaturaParceiro);

                        // Each tap opens a new picker fragment seeded with the current filter
                        // under the "filtro" key, the same key the callback reads back.
                        ovTXT_Funil.Click += (s, ev) =>
                        {
                            OportunidadeFunilSelecionarView oportunidadeFunilSelecionarView = new OportunidadeFunilSelecionarView();
                            Bundle retornoFiltro = new Bundle();

                            retornoFiltro.PutParcelable("filtro", oportunidadeFunilFiltros);
                            oportunidadeFunilSelecionarView.onFiltroSelecionado = async (Bundle bundle) =>
                            {
                                var funil = bundle.GetParcelable("filtro") as OportunidadeFunilFiltros;
                                // A picker result without a filter keeps the previous selection
                                // and leaves the field text as it was.
                                if(funil == null)
                                    return;


                                oportunidadeFunilFiltros = funil;

                                // Shows the chosen funnel description, or empty text when the
                                // filter has no funnel.
                                ovTXT_Funil.SetText(oportunidadeFunilFiltros?.Funil?.Descricao ?? "", TextView.BufferType.Normal);
                            };

                            oportunidadeFunilSelecionarView.Show(this.SupportFragmentManager, "filtroSelecionados");

                        };

                        Android.App.AlertDialog.Builder alerta = new Android.App.AlertDialog.Builder(this);
                        alerta.SetView(view);
                        alerta.SetTitle("Confirmar");
                        // Not cancelable, so the dialog closes only through the Sim or Não
                        // buttons, which are what complete the task.
                        alerta.SetCancelable(false);

                        var dialog = alerta.Create();

                        dialog.SetButton(GetString(Resource.String.sim), async (sender, e) =>
                        {
                            // The value handed to the awaiting caller comes from
                            // DefinirRetornoSelecao applied to the latest selected filter.
                            OportunidadeFunilFiltros retorno = DefinirRetornoSelecao(oportunidadeFunilFiltros);

                            tcs.SetResult(retorno);

                        });

                        dialog.SetButton2(GetString(Resource.String.nao), (sender, e) =>
                        {

                            // Null tells VerificaSeChamaCadastroOportunidade that no funnel was
                            // chosen.
                            tcs.SetResult(null);
                        });

                        dialog.Show();
                    }

                }

                // Returned right after Show, while the task is still pending; it completes only
                // when a button is pressed.
                return tcs.Task;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Closes the screen only for a normal save, not an early save; it also resets the static
        /// _gerouPlanoDeInsumo flag and reports Result.Ok.
        /// </summary>
        private void FecharTela(bool salvandoAntecipado)
        {
            if(!salvandoAntecipado)
            {
                AtendimentoActivity._gerouPlanoDeInsumo = false;
                this.Finish();
                this.SetResult(Result.Ok);
            }
        }

        /// <summary>
        /// The lists of enabled labels and inputs are captured only on the first call, while
        /// everything is still in its initial state. A disable followed by an enable therefore
        /// restores exactly the elements that started enabled and leaves initially disabled ones
        /// off. The work runs on the UI thread because views may only be changed there.
        /// </summary>
        private void HabilitarCampos(bool habilitar)
        {
            try
            {

                RunOnUiThread(() =>
                {
                    if (elementosLabelHabilitados == null)
                    {
                        elementosLabelHabilitados = CRMActivity.FormElements.Where(s => s.Label != null && s.Label.Enabled).ToList();
                    }

                    if (elementosInputHabilitados == null)
                    {
                        elementosInputHabilitados = CRMActivity.FormElements.Where(s => s.Input != null && s.Input.Enabled).ToList();
                    }

                    foreach (var label in elementosLabelHabilitados)
                    {
                        label.Label.Enabled = habilitar;
                    }

                    foreach (var elemento in elementosInputHabilitados)
                    {
                        elemento.Input.Enabled = habilitar;
                    }
                });
            }
            catch { }
        }

        /// <summary>
        /// Loads image bytes from disk into imagem for each image entry marked novo, alterado or
        /// excluido that is not itself excluded. Only services that changed, or that hold changed
        /// images, are visited. An entry whose path is null or points to a missing file keeps its
        /// current imagem.
        /// </summary>
        public static void ReferenciaImagens()
        {
            if (RegraAtendimento.atendimento == null) return;
            if (RegraAtendimento.atendimento.listServicoAtendimento == null) return;

            // Example: an unchanged service with one new image is selected because of that image,
            // and inside it only that new image is reloaded, not its unchanged siblings.
            foreach (var servicoAtendimento in RegraAtendimento.atendimento.listServicoAtendimento.Where(s => s.novo || s.alterado || s.excluido || (s.listServicoAtendimentoImagem != null && s.listServicoAtendimentoImagem.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0)).ToList())
            {
                if (servicoAtendimento.listServicoAtendimentoImagem != null)
                {
                    //pego so servico atendimento imagem que sera gravado como novo, alterado ou excluido
                    foreach (var servicoAtendimentoImagem in servicoAtendimento.listServicoAtendimentoImagem.Where(s => s.novo || s.alterado || s.excluido))
                    {
                        if (!servicoAtendimentoImagem.excluido)
                        {
                            if (servicoAtendimentoImagem.imagemReferencia != null && System.IO.File.Exists(servicoAtendimentoImagem.imagemReferencia)){
                                servicoAtendimentoImagem.imagem = DroidUtils.PathToByte(servicoAtendimentoImagem.imagemReferencia);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Each check shows its own message and returns at the first failure, so the form errors
        /// come first and the distance rule runs last.
        /// </summary>
        private bool ValidarAtendimento()
        {
            int? diasRetroativos = null;

            if (!fv.Validate(FormElements))
            {
                return false;
            }

            // The retroactive date rule applies only to new records or when the start date differs
            // from dataInicioAnterior, so editing other fields of an old visit is not blocked by
            // its past date.
            if (RegraAtendimento.atendimento.novo || (RegraAtendimento.atendimento.dataInicio != dataInicioAnterior))
            {
                //Valida se a data permite atendimentos passados.
                if (!RegraAtendimento.PermiteRealizarAtendimentoRetroativo(RegraAtendimento.atendimento.dataInicio, out diasRetroativos))
                {

                    return false;
                }
            }



            if (parceiroSelecionado == null)
            {
                // The error is placed on the partner field, and that field takes the focus.
                ovTXT_Produtor.Error = GetString(Resource.String.selecione_parceiro) + ": " + nomenclaturaParceiro;
                ovTXT_Produtor.RequestFocus();

                return false;
            }

            if (!validaDataHora())
            {
                return false;
            }

            // The distance rule runs only when AlterouRegistro reports a change.
            if (AlterouRegistro())
            {
                if (!AtendeRegraDistancia())
                {
                    return false;
                }
            }


            return true;
        }

        private void MostraMensagens()
        {
            DCUtils.MostraMensagem("", GetString(Resource.String.msg_nao_existe_nenhum_tipo_atendimento_cadastrado), DCMessagePosition.Bottom);
        }

        /// <summary>
        /// Returns true at once when perguntarSobreLocaisAntesDeSalvar is off or the selected type
        /// has no tipoBloqueioDistancia. In every other case a false result has already shown a
        /// message to the user.
        /// </summary>
        private bool AtendeRegraDistancia()
        {
            double distanciaDoLocalAtual = 0;

            //Verifica se a configuração está habilitada
            if (!perguntarSobreLocaisAntesDeSalvar)
            {
                return true;
            }

            bool? atendeRegra = null;

            string distancia = null;

            //Carrega o tipo de atendimento cadastrado
            if (tipoAtendimentoSelecionado != null && tipoAtendimentoSelecionado.tipoBloqueioDistancia != null)
            {
                // Three modes come from tipoBloqueioDistancia: only at a local, only at a local or
                // a property, and only inside an area de cercania.
                bool permiteSomenteEmLocal = tipoAtendimentoSelecionado.tipoBloqueioDistancia.Equals((decimal)DCTipoBloqueioDistancia.PERMITIR_SOMENTE_EM_LOCAL);
                bool permiteSomenteEmLocalOuPropriedade = permiteSomenteEmLocal || tipoAtendimentoSelecionado.tipoBloqueioDistancia.Equals((decimal)DCTipoBloqueioDistancia.PERMITIR_SOMENTE_EM_PROPRIEDADE);
                bool permiteSomenteEmAreaDeCercania = tipoAtendimentoSelecionado.tipoBloqueioDistancia.Equals((decimal)DCTipoBloqueioDistancia.PERMITIR_SOMENTE_EM_AREA_DE_CERCANIA);

                //Verifica se esta informando a localização atual do aparelho.
                if (CRM_GPS.coordenadas != null)
                {
                    //Verifica se o tipo de atendimento selecionado, esta configurado para realizar a validação de verificação da localização aproximada.
                    if (permiteSomenteEmLocalOuPropriedade)
                    {
                        LatLngMaps latLngMaps = null;

                        //Verifica se o tipo esta bloqueando com base no local Cadastrado
                        if (permiteSomenteEmLocal)
                        {

                            //Verifica se a cofiguração esta validando apenas para o local informado.
                            bool validaSomenteParaOLocalInformado = (configuracaoDAO.GetConfiguracao(DCConfiguracao.ATENDIMENTO_VALIDARLOCALATENDIMENTOPARABLOQUEARDISTANCIA, null)?.valor ?? "0") == "1";

                            var local = RetornaLocalMaisProximo(validaSomenteParaOLocalInformado ? localSelecionado?.idLocal : null);

                            // When no local is found, the distance stays 0.
                            distanciaDoLocalAtual = local?.distanciaDoLocalAtual ?? 0;

                            latLngMaps = new LatLngMaps(local);

                        }
                        else
                        {
                            var prop = RetornaPropriedadeMaisProxima();

                            distanciaDoLocalAtual = prop?.distanciaDoLocalAtual ?? 0;

                            latLngMaps = new LatLngMaps(prop);

                        }

                        //Verifica se o objeto de Google Maps foi retornada corretamente
                        if (latLngMaps.latitude == 0 && latLngMaps.longitude == 0)
                        {

                            //Verifica se se trata de uma oportunidade
                            if (RegraAtendimento.atendimento.IDLead == null)
                            {
                                acoes = null;

                                // The flag ends up true unless the type is NAO_VALIDAR_DISTANCIA.
                                this.perguntarSobreLocaisAntesDeSalvar = tipoAtendimentoSelecionado.tipoBloqueioDistancia != null && !tipoAtendimentoSelecionado.tipoBloqueioDistancia.Equals((decimal)DCTipoBloqueioDistancia.NAO_VALIDAR_DISTANCIA);

                                if (permiteSomenteEmLocalOuPropriedade && RegraAtendimento.atendimento.IDLead == null || (parceiroSelecionado != null && parceiroSelecionado.IDLead == null))
                                {
                                    //Verifica se pergunta sobre local ou propriedades
                                    if (permiteSomenteEmLocal)
                                    {
                                        //Verifica se deve mostrar a mensagem de não existe locais sem pontos
                                        if (VerificaLocaisSemPontos(parceiroSelecionado.idParceiro, true) == 0)
                                        {
                                            DCUtils.MostraMensagem("", GetString(Resource.String.msg_nao_existe_locais_sem_lat_lng_para_liberar_atendimento), DCMessagePosition.Bottom);
                                        }
                                    }
                                    else
                                    {
                                        if (VerificaPropriedadesSemPontos(parceiroSelecionado.idParceiro, true) == 0)
                                        {
                                            DCUtils.MostraMensagem("", GetString(Resource.String.msg_nao_existe_propriedade_sem_pontos_para_liberar_atendimento), DCMessagePosition.Bottom);
                                        }
                                    }

                                }

                                return false;
                            }


                        }

                        // Compares the measured distance with the distance configured on the
                        // selected type.
                        atendeRegra = RegraAtendimento.DentroDaDistanciaPermitidaDeAtendimento(distanciaDoLocalAtual, tipoAtendimentoSelecionado);

                        // Example: 1500 m is formatted from 1.5 with the km suffix, and 800 m from
                        // 800 with mt. A distance that formats as "0,00", such as the 0 used when
                        // nothing was found, is accepted instead of blocked.
                        if (tipoAtendimentoSelecionado.distanciaAtendimento > 0 && !atendeRegra.GetValueOrDefault())
                        {
                            //calcula distancia formatando as unidades conforme necessidade
                            if (distanciaDoLocalAtual >= 1000)
                            {
                                distancia = string.Format(" ({0} km)", Convert.ToDecimal(distanciaDoLocalAtual / 1000).ToMetros(false));
                            }
                            else
                            {
                                distancia = string.Format(" ({0} mt)", Convert.ToDecimal(distanciaDoLocalAtual).ToMetros(false));
                            }

                            if (Convert.ToDecimal(distanciaDoLocalAtual).ToMetros(false) != "0,00")
                            {
                                DCUtils.MostraMensagem("", string.Format(GetString(Resource.String.msg_produtor_distante_do_local_cadastrado), MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.lb_produtor)), distancia), DCMessagePosition.Bottom);
                                return false;
                            }
                            else
                            {
                                atendeRegra = true;
                            }
                        }

                    }

                    //verificação de regra para o tipo cercania
                    if (permiteSomenteEmAreaDeCercania)
                    {
                        
                        // The cercania mode needs a local on the atendimento before the polygons
                        // are checked.
                        if(RegraAtendimento.atendimento.idLocal == null)
                        {
                            DCUtils.MostraMensagem("", GetString(Resource.String.msg_nao_existe_propriedade_sem_pontos_para_liberar_atendimento), DCMessagePosition.Bottom);
                            return false;
                        }

                        // True when the position is inside a croqui polygon or within the type's
                        // distance of one of its edges.
                        bool LatLgnNoPerimetroDaPropriedade = this.LatLgnNoPerimetroDaPropriedade();
                        if (!LatLgnNoPerimetroDaPropriedade)
                        {
                            DCUtils.MostraMensagem("", string.Format(GetString(Resource.String.msg_produtor_distante_do_local_cadastrado), MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.lb_produtor)), string.Empty), DCMessagePosition.Bottom);
                            return false;
                        }

                        atendeRegra = true;

                    }
                }
                else if (permiteSomenteEmLocalOuPropriedade)
                {
                    DCUtils.MostraMensagem("", GetString(permiteSomenteEmLocal ? Resource.String.msg_atenticao_gps_nao_ativado_tipo_atendimento_local : Resource.String.msg_atenticao_gps_nao_ativado_tipo_atendimento_propriedade) + GetString(Resource.String.msg_ative_gps_para_continuar), DCMessagePosition.Bottom);
                    return false;
                }
                

                //Caso SAIU
                if (atendeRegra != null && !(bool)atendeRegra)
                {
                    if (permiteSomenteEmAreaDeCercania)
                    {
                        DCUtils.MostraMensagem("", string.Format(GetString(Resource.String.msg_produtor_distante_tipoatendimento_localizacao), MobileContext.Instance.getNomenclaturaProdutor("Parceiro")), DCMessagePosition.Bottom);
                    }
                    else
                    {
                        //calcula distancia formatando as unidades conforme necessidade
                        if (distanciaDoLocalAtual >= 1000)
                        {
                            distancia = string.Format(" ({0} km)", Convert.ToDecimal(distanciaDoLocalAtual / 1000).ToMetros(false));
                        }
                        else
                        {
                            distancia = string.Format(" ({0} mt)", Convert.ToDecimal(distanciaDoLocalAtual).ToMetros(false));
                        }

                        // As above, a distance that formats as "0,00" is let through.
                        if (Convert.ToDecimal(distanciaDoLocalAtual).ToMetros(false) != "0,00")
                        {
                            DCUtils.MostraMensagem("", string.Format(GetString(Resource.String.msg_produtor_distante_tipoatendimento), distancia, MobileContext.Instance.getNomenclaturaProdutor("Parceiro")), DCMessagePosition.Bottom);
                            return false;
                        }
                    }

                }

            }

            return true;
        }

        /// <summary>
        /// Returns true if the current GPS point lies inside any croqui polygon of the partner's
        /// properties. If not, and the type's distance is positive, it also returns true when any
        /// vertex is within that distance. As a last check it samples 100 points along each of the
        /// two edges next to the nearest vertex and returns true if any sample is within range.
        /// </summary>
        private bool LatLgnNoPerimetroDaPropriedade()
        {
            // Depends on idTipoAtendimento having a value; .Value is read directly.
            TipoAtendimento tipoAtendimento = tipoAtendimentoDAO.findTipoAtendimento().Where(o => o.idTipoAtendimento == RegraAtendimento.atendimento.idTipoAtendimento.Value).FirstOrDefault();

            LatLngMaps latLng = new LatLngMaps(CRM_GPS.coordenadas.Latitude, CRM_GPS.coordenadas.Longitude);
            List<long> listPropriedade = PropriedadeRepository.Instance.findCoordenadasPorParceiro(parceiroSelecionado.idParceiro, false).
              Where(s => s.croqui == true).Select(s => s.idPropriedade).ToList<long>();

            // A partner without croqui properties never passes the cercania rule.
            if (listPropriedade.Count == 0) return false;
            foreach (var idPropriedade in listPropriedade)
            {
                var listaCroquis = RegraCroqui.ListCroquiPontoPorPropriedadeECroqui(idPropriedade);
                foreach (var croqui in listaCroquis)
                {
                    // Coordinates are stored as text and may use a comma as the decimal separator;
                    // it is swapped for a point and parsed with the invariant culture, so "-23,55"
                    // becomes -23.55.
                    List<LatLngMaps> listLatLgn = croqui.Select(x => new LatLngMaps(Convert.ToDouble(x.latitude.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture), Convert.ToDouble(x.longitude.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture))).ToList();
                    if (listLatLgn.Count > 0 && PolyUtil.ContainsLocation(latLng, listLatLgn, true))
                        return true;
                    else if (listLatLgn.Count > 0 && tipoAtendimento.distanciaAtendimento.HasValue)
                    {
                        if (tipoAtendimento.distanciaAtendimento.Value > 0)
                        {
                            // Tracks the vertex nearest to the user and its two neighbours, so the
                            // polygon edges near that point can be sampled.
                            double distanciaMaisProxima = double.MaxValue;
                            LatLngMaps[] pontos = new LatLngMaps[3];
                            for (int i = 0; i < listLatLgn.Count; i++)
                            {
                                var distanciaPonto = Maps.calculaDistanciaMetrosDoisPontos(listLatLgn[i].latitude, listLatLgn[i].longitude, latLng.latitude, latLng.longitude);
                                if (distanciaPonto < Convert.ToDouble(tipoAtendimento.distanciaAtendimento.Value))
                                {
                                    return true;
                                }
                                else if (distanciaPonto < distanciaMaisProxima)
                                {
                                    distanciaMaisProxima = distanciaPonto;
                                    // Neighbours wrap around the polygon: for vertex 0 the
                                    // previous one is the last vertex, and for the last vertex the
                                    // next one is vertex 0.
                                    pontos[0] = i == 0 ? listLatLgn[listLatLgn.Count - 1] : listLatLgn[i - 1];
                                    pontos[1] = listLatLgn[i];
                                    pontos[2] = i == (listLatLgn.Count - 1) ? listLatLgn[0] : listLatLgn[i + 1];
                                }
                            }
                            for (int i = 0; i < 2; i++)
                            {
                                // Each edge is split into 100 equal steps; a 250 m edge gives 2.5
                                // m steps, and j = 100 lands on the far vertex.
                                double headingInterval = SphericalUtil.ComputeDistanceBetween(pontos[i], pontos[i + 1]) / 100;
                                double heading = SphericalUtil.ComputeHeading(pontos[i], pontos[i + 1]);
                                for (int j = 1; j <= 100; j++)
                                {
                                    LatLngMaps pontoPoligono = SphericalUtil.ComputeOffset(pontos[i], headingInterval * j, heading);
                                    if (Maps.calculaDistanciaMetrosDoisPontos(pontoPoligono.latitude, pontoPoligono.longitude, latLng.latitude, latLng.longitude) < Convert.ToDouble(tipoAtendimento.distanciaAtendimento.Value))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when there is no GPS fix. Otherwise idLocal passes through to
        /// RegraAtendimento.LocalMaisProximo, null when the search is not limited to the selected
        /// local.
        /// </summary>
        private Local RetornaLocalMaisProximo(long? idLocal)
        {
            if(CRM_GPS.coordenadas != null)
            {
                GeoCoordinate geoCoordinate = CRM_GPS.coordenadas;

                return RegraAtendimento.LocalMaisProximo(parceiroSelecionado.idParceiro, geoCoordinate, idLocal);

            }

            return null;

        }


        /// <summary>
        /// Same as the local search, but for the partner's nearest property; null without a GPS
        /// fix.
        /// </summary>
        private Propriedade RetornaPropriedadeMaisProxima()
        {
            if (CRM_GPS.coordenadas != null)
            {
                GeoCoordinate geoCoordinate = CRM_GPS.coordenadas;
                return RegraAtendimento.PropriedadeMaisProxima(parceiroSelecionado.idParceiro, geoCoordinate);

            }

            return null;
        }
    }
}
