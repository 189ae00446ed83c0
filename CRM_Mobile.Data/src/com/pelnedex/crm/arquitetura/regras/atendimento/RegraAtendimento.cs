/*
 * Holds the business rules for one visit record (Atendimento) and its child records, all kept in
 * static state that the whole app shares. SalvarOuAtualizar checks the header, links it to an open
 * trip when it can, and writes it only when a field differs from the stored copy. Trip-bound
 * records are instead parked in the current trip's list until the trip is saved.
 * SalvarOuAtualizarDependentes then walks each child list by its novo/alterado/excluido flags,
 * hands every record to its own rule class and nulls each list it has finished. The validators and
 * the activity checks load missing lists into the shared atendimento as they run, so the order of
 * calls decides what later checks see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.regras.colheita;
using com.pelnedex.crm.arquitetura.regras.croqui;
using com.pelnedex.crm.arquitetura.regras.insumo;
using com.pelnedex.crm.arquitetura.regras.plantio;
using com.pelnedex.crm.arquitetura.regras.planoinsumos;
using com.pelnedex.crm.arquitetura.regras.questionario;
using com.pelnedex.crm.arquitetura.regras.recomendacao;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using com.pelnedex.crm.arquitetura.regras.vistoria;
using com.pelnedex.crm.arquitetura.regras.planosafra;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.regras.local;
using com.pelnedex.crm.arquitetura.regras.planocultivo;
using com.pelnedex.crm.arquitetura.regras.insumoaplicado;
using System.Globalization;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.vistoria;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.questionarioaplicado;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.domain.colheita;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.servicoatendimentoimagem;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.croquiponto;
using com.pelnedex.crm.domain.ocorrenciavistoriaimagem;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.arquitetura.repository.questionarioaplicado;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.arquitetura.repository.tipoatendimento;
using com.pelnedex.crm.arquitetura.repository.insumoaplicado;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.arquitetura.repository.vistoria;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.domain.tipoatendimento;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;
using OsmSharp.Math.Geo;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.repository.controlesanitario;
using com.pelnedex.crm.arquitetura.repository.dclogstate;
using com.pelnedex.crm.arquitetura.repository.leite;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.controlesanitario;
using com.pelnedex.crm.domain.insumoaplicado;
using com.pelnedex.crm.domain.ocorrenciaidentificada;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.domain.questionario;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.preplantio;
using System.Runtime.CompilerServices;
using com.pelnedex.crm.interfacebo;
using com.pelnedex.crm.arquitetura.repository.agenda;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.recomendacao;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;

namespace com.pelnedex.crm.arquitetura.regras.atendimento
{
    /// <summary>
    /// Every member is static, so only one visit can be edited at a time. Screens and the other
    /// rule classes read and replace that record through the atendimento property.
    /// </summary>
    public class RegraAtendimento
    {
        /// <summary>
        /// Repository singletons are captured once when the type first initializes and shared by
        /// all the static methods below.
        /// </summary>
        static AtendimentoRepository atendimentoDAO = AtendimentoRepository.Instance;
        static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        static ViagemRepository viagemDAO = ViagemRepository.Instance;
        static TipoAtendimentoRepository tipoAtendimentoDAO = TipoAtendimentoRepository.Instance;
        static ServicoAtendimentoRepository servicoAtendimentoDAO = ServicoAtendimentoRepository.Instance;
        /// <summary>
        /// Read only by ExistemControlesSanitariosPedentes, when a pending control requires a milk
        /// analysis.
        /// </summary>
        static AnaliseLeiteRepository _analiseLeiteDAO = AnaliseLeiteRepository.Instance;
        
        /// <summary>
        /// Backing store for the atendimento property. It stays null until the property is first
        /// read or explicitly assigned.
        /// </summary>
        private static Atendimento _atendimento
        {
            get;
            set;
        }

        /// <summary>
        /// Variável estática que representa um atendimento, funciona como um campo privado.
        /// </summary>
        /// 
        public static Atendimento atendimento
        {
            // Any read creates a record when none is set, including a read made only to test for
            // null. From the outside the property therefore never reads as null.
            get
            {
                if (_atendimento == null)
                {
                    // A fresh record takes the next id from DralaTra.getNextID("ATENDIMENTO") and
                    // is flagged novo. Its dependent lists start null and are filled later by the
                    // screens or by the lazy loads in this class.
                    _atendimento = new Atendimento
                    {
                        idAtendimento = DralaTra.getInstance().getNextID("ATENDIMENTO"),
                        novo = true,
                    };
                }
                return _atendimento;
            }
            // Assigning null discards the current record, so the next read builds a new one with a
            // new id.
            set
            {
                _atendimento = value;
            }
        }

        /// <summary>
        /// Variável que verifica se o requerimento do atendimento (foi definido na configuração) é serviço com imagem, ou se é qualquer atividade.
        /// </summary>
        public static bool atendimentoRequerAtividade { get; set; } = false;

        /// <summary>
        /// Variável que verifica se o requerimento do atendimento (foi definido na configuração) é serviço com imagem, ou se é qualquer atividade.
        /// </summary>
        public static bool atendimentoRequerServicoComImagem { get; set; } = false;

        /// <summary>
        /// Variável que verifica configuração de restrição do campo Filial Entrega.
        /// </summary>
        public static bool restringeFilialEntrega { get; set; } = false;

        /// <summary>
        /// When true, ExistemDadosObrigatorios skips the ATENDIMENTO_REQUER_SERVICO requirement, so
        /// a visit opened from the partner screen can be saved without a service.
        /// </summary>
        public static bool origemTelaDeParceiro { get; set; } = false;

        /// <summary>
        /// When set, ValidaTamanhoObservacaoServicoEImagem also demands a safra on services that
        /// require one. LimparMemoria resets it to false.
        /// </summary>
        public static bool AgendaAcaoCorretiva { get; set; } = false;

        /// <summary>
        /// Essa ação é usada para abrir a atividade de parceiro após salvar o antecipado.
        /// </summary>
        public static Action acaoAExecutarAposSalvarAntecipado;

        /// <summary>
        /// Must be assigned before SalvarOuAtualizarDependentes saves a new service with
        /// EnviarEmail set for a partner that is not a lead, because it is dereferenced there
        /// without a null test.
        /// </summary>
        public static CRM_Mobile.Domain.com.pelnedex.cm.interfaces.IServiceGerarEmailBO ServiceGerarEmailBO;

        /// <summary>
        /// Método que realiza a gravação do atendimento, utilizado no cadastro e alteração dele.
        /// </summary>
        /// <param name="atendimento">Atendimento.</param>
        /// 
        public static Tuple<bool, string> SalvarOuAtualizar(Atendimento atendimento, bool emMemoria = false, bool? novo = null)
        {
            // Item1 true means success here, which is the reverse of ExistemDadosObrigatorios,
            // where true means something is missing. The result starts as success with no message,
            // so when emMemoria is true only the coordinate normalization runs and (true, null)
            // comes back.
            Tuple<bool, string> resultValidation = new Tuple<bool, string>(true, null);

            // Any exception is sent to EnviaInsights and turned into (false, exception message),
            // so callers never see an exception from this method.
            try
            {
                //Substituindo a vírgula por ponto, conforme o banco de dados.
                if (!atendimento.latitude.IsNullOrEmpty())
                    atendimento.latitude = atendimento.latitude.Replace(",", ".");

                // Works like the latitude step: "-49,27" becomes "-49.27". The record passed in is
                // changed in place.
                if (!atendimento.longitude.IsNullOrEmpty())
                    atendimento.longitude = atendimento.longitude.Replace(",", ".");

                // In-memory saves skip validation, trip linking and all database writes.
                if (!emMemoria)
                {
                    // This validator checks the shared static atendimento rather than the
                    // parameter, so the caller is expected to have the same record there. When it
                    // reports something missing, the save stops and its message, which may be a
                    // translation key, is returned with Item1 false.
                    resultValidation = ExistemDadosObrigatorios(atendimento.idAtendimento,
                                                                atendimento.idViagem);
                    if (resultValidation.Item1)
                        return new Tuple<bool, string>(false, resultValidation.Item2); ;

                    // The validator's message is kept, though it is normally null when nothing was
                    // missing.
                    resultValidation = new Tuple<bool, string>(true, resultValidation.Item2);

                    /*Se não originou da viagem e o id da viagem está vázio então pode vincular ela, caso o tipo de atendimento tenha vinculo de viagem*/
                    if (!atendimento.originouDeViagem)
                    {
                        // Automatic trip linking is tried only for records not opened from a trip
                        // that still have no trip id.
                        if (!atendimento.idViagem.HasValue)
                        {
                            // VinculaAtendimentoViagem works on the static atendimento and may set
                            // its idViagem, which the check below then reads.
                            VinculaAtendimentoViagem();
                        }
                    }

                    if (atendimento.idViagem.HasValue)
                    {
                        // The trip being edited in RegraViagem is reused when its id matches,
                        // which avoids a database read and includes any unsaved changes to that
                        // trip.
                        var viagem = (RegraViagem.viagem?.idViagem == atendimento.idViagem) ? RegraViagem.viagem : viagemDAO.findViagem(atendimento.idViagem.Value);
                        if (viagem != null)
                        {
                            // The trip must have a dataSaida, since .Value is read directly. A
                            // missing dataChegada is passed as an empty string, leaving the
                            // interval open-ended for that check.
                            resultValidation = RegraViagem.ExisteAtendimentoForaDoIntervaloViagem(viagem.dataSaida.Value.ToString(), viagem.horaSaida, viagem.horaChegada, viagem.dataChegada.HasValue ? viagem.dataChegada.Value.ToString() : "", atendimento.dataInicio, atendimento.horaInicio, true);
                            if (resultValidation.Item1)
                            {
                                // A start outside the trip window only produces a centered
                                // warning. The save is not blocked.
                                DCUtils.MostraMensagem("TRDZ_MSG_Atendimento_Mensagem_DataInicioHoraDeveEstarDentroIntervaloViagem", DCMessagePosition.CENTER);
                            }

                            // The result is reset to success with no message whatever the interval
                            // check found.
                            resultValidation = new Tuple<bool, string>(true, null);
                        }
                    }

                    /*caso não tenha vinculo de viagem ele salva o atendimento no banco na hora e gera o vinculo com a agenda caso tenha.*/
                    if (!atendimento.originouDeViagem || atendimento.jaSalvouViagem)
                    {
                        // AlterouRegistrosPedido returns true when no stored copy exists or any
                        // compared field differs, so unchanged records are not written again.
                        if (AlterouRegistrosPedido(atendimento))
                        {
                            atendimentoDAO.InsertOrUpdateAtendimento(atendimento);
                        }

                        // Called on every save. GeraVinculoAtendimentoAgenda ignores null or zero
                        // ids, so visits without an agenda pass through harmlessly.
                        GeraVinculoAtendimentoAgenda(atendimento.idAgenda, atendimento.idAtendimento);
                    }
                    /*se o atendimento tem vinculo de viagem ele fica em memória até que o usuário salve a viagem, caso mude de tela e não salve ele perde o atendimento*/
                    else
                    {
                        // On this path RegraViagem.viagem must already be set, because its
                        // listAtendimento is used directly. The list is created on first use.
                        if (RegraViagem.viagem.listAtendimento == null)
                            RegraViagem.viagem.listAtendimento = new List<Atendimento>();

                        // Validation is repeated just before parking, so a trip-bound record with
                        // missing data never reaches the trip's list.
                        resultValidation = ExistemDadosObrigatorios(atendimento.idAtendimento, atendimento.idViagem);
                        if (resultValidation.Item1)
                            return new Tuple<bool, string>(false, resultValidation.Item2);

                        resultValidation = new Tuple<bool, string>(true, resultValidation.Item2);

                        // The record stays only in the trip's list. It is written when the trip is
                        // saved and is lost if the trip is never saved.
                        RegraViagem.viagem.listAtendimento.Add(atendimento);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with a fixed label. The caller receives the raw exception message on the
                // next line.
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }

            // Reaches here with Item1 true. On the trip-bound path the message is the validator's,
            // which is normally null.
            return resultValidation;
        }

        /// <summary>
        /// Scans the dependent lists in a fixed order (services, plano safra, plano de cultivo,
        /// questionnaires, inspections, occurrences, sanitary controls, dairy herd) and returns the
        /// first local id it can resolve, or -1. For example, if a new service has idLocal 12, then
        /// 12 is returned and nothing else is consulted.
        /// </summary>
        public static long GetIDLocalDoPrimeiroDependenteEncontrado()
        {
            // -1 is the "not found" value, both from this method and from
            // GetIDLocalPorVinculoImobiliario.
            long retorno = -1;

            //Serviços
            if (atendimento.listServicoAtendimento != null)
            {
                // Only pending items (novo or alterado) count in the first five lists, so
                // already-saved dependents never decide the local.
                foreach (var dependente in atendimento.listServicoAtendimento.Where(s => s.novo || s.alterado))
                {
                    // For services a direct idLocal wins over the vínculo imobiliário of the same
                    // item.
                    if (dependente.idLocal.HasValue)
                        return dependente.idLocal.Value;

                    else if (dependente.idVinculoImobiliario.HasValue)
                    {
                        // Converts the item's vínculo imobiliário to a local. When this yields -1
                        // the scan moves on to the next item.
                        retorno = VinculoImobiliarioRepository.Instance.GetIDLocalPorVinculoImobiliario(dependente.idVinculoImobiliario.Value);

                        if (retorno != -1)
                            return retorno;
                    }
                }
            }

            //Plano Safra
            if (atendimento.listPlanoDeInsumo != null)
            {
                // Planos safra carry no direct local, so only the vínculo imobiliário is tried.
                foreach (var dependente in atendimento.listPlanoDeInsumo.Where(s => s.novo || s.alterado))
                {
                    if (dependente.idVinculoImobiliario.HasValue)
                    {
                        retorno = VinculoImobiliarioRepository.Instance.GetIDLocalPorVinculoImobiliario(dependente.idVinculoImobiliario.Value);

                        if (retorno != -1)
                            return retorno;
                    }
                }
            }

            //Plano de Cultivo
            if (atendimento.listPlantio != null)
            {
                // The listPlantio items are resolved the same way as planos safra: through the
                // vínculo only.
                foreach (var dependente in atendimento.listPlantio.Where(s => s.novo || s.alterado))
                {
                    if (dependente.idVinculoImobiliario.HasValue)
                    {
                        retorno = VinculoImobiliarioRepository.Instance.GetIDLocalPorVinculoImobiliario(dependente.idVinculoImobiliario.Value);

                        if (retorno != -1)
                            return retorno;
                    }
                }
            }

            //Questionários
            if (atendimento.listQuestionario != null)
            {
                // For questionnaires the vínculo is tried before the direct idLocal, which is the
                // reverse of the service rule.
                foreach (var dependente in atendimento.listQuestionario.Where(s => s.novo || s.alterado))
                {
                    if (dependente.idVinculoImobiliario.HasValue)
                    {
                        retorno = VinculoImobiliarioRepository.Instance.GetIDLocalPorVinculoImobiliario(dependente.idVinculoImobiliario.Value);

                        if (retorno != -1)
                            return retorno;
                    }

                    // Used only when the vínculo is absent or does not resolve to a local.
                    if (dependente.idLocal.HasValue)
                        return dependente.idLocal.Value;
                }
            }

            //Vistoria
            if (atendimento.listVistoria != null)
            {
                // Pending inspections resolve only through their vínculo imobiliário.
                foreach (var dependente in atendimento.listVistoria.Where(s => s.novo || s.alterado))
                {
                    if (dependente.idVinculoImobiliario.HasValue)
                    {
                        retorno = VinculoImobiliarioRepository.Instance.GetIDLocalPorVinculoImobiliario(dependente.idVinculoImobiliario.Value);

                        if (retorno != -1)
                            return retorno;
                    }
                }
            }

            //Ocorrência
            var ocorrenciaIdentificada = OcorrenciaIdentificadaRepository.Instance.findOcorrenciasSafraVigentePorProdutor(atendimento.idParceiro, atendimento.dataInicio, atendimento.idAtendimento);

            // Occurrences come straight from the repository for the partner, start date and visit,
            // not from an in-memory list, so no pending filter applies.
            if (ocorrenciaIdentificada != null)
            {
                foreach (var dependente in ocorrenciaIdentificada)
                {
                    if (dependente.idVinculoImobiliario.HasValue)
                    {
                        retorno = VinculoImobiliarioRepository.Instance.GetIDLocalPorVinculoImobiliario(dependente.idVinculoImobiliario.Value);

                        if (retorno != -1)
                            return retorno;
                    }
                }
            }

            //Controle Sanitário
            if (atendimento.listControleSanitario != null)
            {
                // Every sanitary control is considered, with no novo/alterado filter.
                foreach (var dependente in atendimento.listControleSanitario)
                {
                    if (dependente.IDVinculoImobiliario.HasValue)
                    {
                        retorno = VinculoImobiliarioRepository.Instance.GetIDLocalPorVinculoImobiliario(dependente.IDVinculoImobiliario.Value);

                        if (retorno != -1)
                            return retorno;
                    }
                }
            }

            //Vistoria do Rebanho Leiteiro
            if (atendimento.listVistoriaRebanhoLeiteiro != null)
            {
                // Each dairy-herd inspection overwrites retorno without an early return, so the
                // value from the last item is what is returned, even when it is -1.
                foreach (var dependente in atendimento.listVistoriaRebanhoLeiteiro)
                {
                    retorno = VinculoImobiliarioRepository.Instance.GetIDLocalPorVinculoImobiliario(dependente.IDVinculoImobiliario);
                }
            }

            // -1 when no list produced a local. Otherwise this is the value left by the dairy-herd
            // loop.
            return retorno;
        }

        /// <summary>
        /// Método que realiza a gravação dos dependentes do atendimento, utilizado no cadastro e alteração dele.
        /// </summary>
        /// 
        public static Tuple<bool, string> SalvarOuAtualizarDependentes()
        {
            // Returns (true, null) on success or the first failing save's tuple. On an exception
            // it returns a generic message naming the stage in progress. Sections run in a fixed
            // order, and each list it finishes is set to null; services are moved to
            // listServicoAtendimentoSalvos instead. A second call therefore finds nothing pending,
            // and AlterouRegistros reports no change afterwards.
            Tuple<bool, string> result = null;
            // Renamed at every stage so the catch block can say where the failure happened. For
            // example, an error while saving a plantio yields "Problemas ao Salvar dependentes
            // (Plantio).".
            string PossibleError = "";
            try
            {
                PossibleError = "Validação dos dados obrigatórios";

                // The same gate as the header save. Item1 true here means required data is
                // missing, and nothing is written.
                result = ExistemDadosObrigatorios(atendimento.idAtendimento, atendimento.idViagem);
                if (result.Item1)
                    return new Tuple<bool, string>(false, result.Item2);

                result = new Tuple<bool, string>(true, result.Item2);

                // Trip-bound records that the trip has not saved yet skip all dependent writes,
                // and the method still ends with success.
                if (!atendimento.originouDeViagem || atendimento.jaSalvouViagem)
                {
                    PossibleError = "Serviço";
                    if (atendimento.listServicoAtendimento != null)
                    {
                        // Each section restarts from success, so a failure left over from a
                        // previous section does not stop this one.
                        result = new Tuple<bool, string>(true, null);

                        // Services that are unchanged themselves are still visited when any of
                        // their images is new, changed, deleted or reordered.
                        foreach (ServicoAtendimento sa in atendimento.listServicoAtendimento
                                    .Where(s => s.novo || s.alterado || s.excluido || s.listServicoAtendimentoImagem?.Where(s2 => s2.novo || s2.alterado || s2.excluido || s2.alteradoOrdem).Count() > 0)) // novo, alterado, excluido, imagem nova, imagem alterada, imagem excluida, imagem alterado ordem
                        {
                            if (sa.excluido)
                            {
                                // The service is deleted through its rule class. Its images are
                                // only flagged excluido in memory, because the image loop below is
                                // in the else branch and does not run for a deleted service.
                                result = RegraServicoAtendimento.Excluir(sa.idServicoAtendimento.Value, false);
                                if (sa.listServicoAtendimentoImagem != null)
                                    sa.listServicoAtendimentoImagem.ForEach(s => s.excluido = true);
                            }
                            else
                            {
                                // Only new or changed services are validated and written. A
                                // service visited only for image changes goes straight to the
                                // image stage.
                                if (sa.novo || sa.alterado || sa.excluido) // novo, alterado, excluido
                                {
                                    // The child takes the visit's current id, which may come from
                                    // DralaTra for a visit that is not stored yet.
                                    sa.idAtendimento = atendimento.idAtendimento;
                                    if (sa.RequerTempo)
                                    {
                                        // A tempo of "00:00" counts as missing, the same as null
                                        // or empty.
                                        if (string.IsNullOrEmpty(sa.tempo) || sa.tempo == "00:00")
                                            return new Tuple<bool, string>(false, "Este serviço requer a informação de Tempo. Verifique e tente novamente.");
                                    }

                                    if (sa.requerSafra && !sa.idSafra.HasValue)
                                        return new Tuple<bool, string>(false, "Este serviço requer Safra. Verifique e tente novamente.");

                                    // For a new planned activity the safra requirement is checked
                                    // again with the planning flags included.
                                    if (atendimento != null && atendimento.PlanejamentoAtividade && atendimento.novo && sa.requerSafra && !sa.idSafra.HasValue)
                                        return new Tuple<bool, string>(false, "Este serviço requer Safra. Verifique e tente novamente.");

                                    string valorRequerPropriedade;
                                    // When the parameter cannot be read, "0" is used, so
                                    // propriedade is not required.
                                    try { valorRequerPropriedade = DCParametro.getParameterValue("ASSISTTEC_REQUER_PROPRIEDADE", MobileContext.Instance.getIdFilial(), true); }
                                    catch { valorRequerPropriedade = "0"; }

                                    // A propriedade is required only for a new planned activity
                                    // when the branch parameter equals "1".
                                    if (atendimento != null && atendimento.PlanejamentoAtividade && atendimento.novo && valorRequerPropriedade == "1" && !sa.idPropriedade.HasValue)
                                        return new Tuple<bool, string>(false, "Este serviço requer Propriedade. Verifique e tente novamente.");

                                    // Saves the service. Its result is tested only at the image
                                    // stage below, so the e-mail and activity-flow steps still run
                                    // first.
                                    result = RegraServicoAtendimento.SalvarOuAtualizar(sa, false, sa.novo); // salva

                                    //Enviar e-mail servico
                                    if (sa.novo && sa.EnviarEmail)
                                    {
                                        // No e-mail is generated for visits linked to a lead. The
                                        // partner is loaded by idParceiro only on this path.
                                        if (!atendimento.IDLead.HasValue)
                                        {
                                            Parceiro parceiro = com.pelnedex.crm.arquitetura.repository.parceiro.ParceiroRepository.Instance.GetPorID(atendimento.idParceiro);

                                            // sa.idServicoAtendimento must have a value after the
                                            // save, because .Value is read here. The sender falls
                                            // back to the logged-in user when the service has no
                                            // idUsuario.
                                            ServiceGerarEmailBO.GerarEmailServicoAtendimento(sa.idServicoAtendimento.Value,
                                                sa.idUsuario ?? MobileContext.Instance.getIdUsuario(),
                                                parceiro.nome,
                                                sa.servico_descricao,
                                                atendimento.dataInicio,
                                                atendimento.horaInicio,
                                                sa.observacao);
                                        }
                                    }

                                    // -1 means the service is not tied to an activity flow. In
                                    // that case it is recorded as a standalone activity, but only
                                    // when both safra and propriedade are filled.
                                    if (sa.idFluxoDeAtividadeAcompanhamento != -1)
                                    {
                                        if (!FluxoDeAtividadeAcompanhamentoAtividadeBOImpl.GravaVinculoComFluxoDeAtividadeData(sa.idServicoAtendimento,
                                             sa.idFluxoDeAtividadeAcompanhamento, sa.idFluxoDeAtividadeEtapa))
                                        {
                                            // A failed flow link only shows a message. The
                                            // dependents save continues.
                                            DCUtils.MostraMensagem(string.Empty, "Erro ao vinculos o Fluxo de Atividade.", DCMessagePosition.CENTER);
                                        }
                                    }
                                    else if (sa.idSafra != null && sa.idPropriedade != null)
                                    {
                                        FluxoDeAtividadeAcompanhamentoAtividadeBOImpl.SalvarAtividadeAvulsaNoFluxoData(sa.idSafra, sa.idVinculoImobiliario,
                                            sa.idServicoAtendimento);
                                    }

                                    // A history entry of type ServicoAtendimento with operation
                                    // Inicio is written for every service that reaches this point.
                                    CRM_Mobile.Data.com.pelnedex.arquitetura.interfacebo.FluxoDeAtividadeAcompanhamentoHistoricoBOImpl.SalvarHistoricoFluxo(sa.idServicoAtendimento.Value,
                                                (int)FluxoDeAtividadeAcompanhamentoHistoricoEnum.TipoVinculoEnum.ServicoAtendimento,
                                            (int)com.pelnedex.crm.domain.fluxodeatividadeetapacampoinformado.FluxoDeAtividadeEtapaCampoInformadoEnum.OperacaoEnum.Inicio);
                                }

                                PossibleError = "Imagens Serviço";
                                // A failed service save ends the method here with that save's
                                // tuple.
                                if (result.Item1)
                                {
                                    if (sa.listServicoAtendimentoImagem != null)
                                    {
                                        // Reordered images are saved again as well, so their new
                                        // order is stored.
                                        foreach (ServicoAtendimentoImagem sai in sa.listServicoAtendimentoImagem
                                            .Where(s => s.novo || s.alterado || s.excluido || s.alteradoOrdem)) // novo, alterado, excluido, alterado ordem
                                        {
                                            if (sai.excluido)
                                                result = RegraServicoAtendimentoImagem.Excluir(sai.idServicoAtendimentoImagem.Value, false);
                                            else
                                            {
                                                sai.idServicoAtendimento = sa.idServicoAtendimento;
                                                // Each image points at the id the service holds
                                                // after its own save.
                                                result = RegraServicoAtendimentoImagem.SalvarOuAtualizar(sai, false, sai.novo);
                                                if (!result.Item1)
                                                    return result;
                                            }
                                        }
                                    }

                                    // The service's images move into
                                    // listServicoAtendimentoImagemSalvos, and the pending list is
                                    // nulled so the same images are not processed again.
                                    sa.listServicoAtendimentoImagemSalvos = new List<ServicoAtendimentoImagem>();
                                    sa.listServicoAtendimentoImagemSalvos.AddRange(sa.listServicoAtendimentoImagem);
                                    sa.listServicoAtendimentoImagem = null;
                                }
                                else
                                    return result;
                            }
                        }

                        // After the loop the whole service list is moved to
                        // listServicoAtendimentoSalvos and listServicoAtendimento becomes null.
                        // This is why AlterouRegistros then finds no service change.
                        atendimento.listServicoAtendimentoSalvos = new List<ServicoAtendimento>();
                        atendimento.listServicoAtendimentoSalvos.AddRange(atendimento.listServicoAtendimento);
                        atendimento.listServicoAtendimento = null;
                    }

                    PossibleError = "Plano Safra";
                    if (atendimento.listPlanoDeInsumo != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        // A plano safra is visited when it changed itself or when any of its
                        // planned inputs or originação entries changed.
                        foreach (PlanoDeInsumo pi in atendimento.listPlanoDeInsumo.Where(s => s.novo || s.alterado || s.excluido
                                 || (s.listInsumoPlanejado != null && s.listInsumoPlanejado.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0)
                                 || (s.listOriginacao != null && s.listOriginacao.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0))) // novo, alterado, excluido, insumo novo, insumo alterado, insumo excluido
                        {
                            if (pi.excluido)
                            {
                                // After the delete, the producer's productivity is recalculated
                                // whenever the plan's safra has an occurrence or an inspection.
                                // idSafra must have a value here.
                                result = RegraPlanoSafra.Excluir(pi.idPlanoDeInsumo, false);
                                if (PlanoDeInsumoRepository.Instance.findSafraTemOcorrencia(atendimento.idParceiro, pi.idSafra.Value) || PlanoDeInsumoRepository.Instance.findSafraTemVistoria(atendimento.idParceiro, pi.idSafra.Value))
                                {
                                    OcorrenciaIdentificadaRepository.Instance.recalculaProdutividadeDoProdutor(pi.idSafra.Value, atendimento.idParceiro);
                                }
                            }
                            else
                            {
                                if (pi.novo || pi.alterado) // novo, alterado
                                {
                                    pi.idAtendimento = atendimento.idAtendimento;
                                    // The insumo and originação stages below run only when this
                                    // save succeeded. Unchanged plans keep the section's starting
                                    // success.
                                    result = RegraPlanoSafra.SalvarOuAtualizar(pi, false, pi.novo); // salva
                                    if (PlanoDeInsumoRepository.Instance.findSafraTemOcorrencia(atendimento.idParceiro, pi.idSafra.Value) || PlanoDeInsumoRepository.Instance.findSafraTemVistoria(atendimento.idParceiro, pi.idSafra.Value))
                                    {
                                        OcorrenciaIdentificadaRepository.Instance.recalculaProdutividadeDoProdutor(pi.idSafra.Value, atendimento.idParceiro);
                                    }
                                }

                                // Planned inputs are linked to the plan's id as it stands after
                                // the save.
                                PossibleError = "Insumo";
                                if (result.Item1)
                                {
                                    if (pi.listInsumoPlanejado != null)
                                    {
                                        foreach (InsumoPlanejado ip in pi.listInsumoPlanejado
                                            .Where(s => s.novo || s.alterado || s.excluido)) // novo, alterado, excluido
                                        {
                                            if (ip.excluido)
                                                result = RegraInsumo.Excluir(pi.idPlanoDeInsumo, ip.idInsumoPlanejado, false);
                                            else
                                            {
                                                ip.idPlanoInsumo = pi.idPlanoDeInsumo;
                                                result = RegraInsumo.SalvarOuAtualizar(ip, false, ip.novo);
                                                if (!result.Item1)
                                                    return result;
                                            }
                                        }
                                        // Cleared after the loop so these inputs are not processed
                                        // again.
                                        pi.listInsumoPlanejado = null;
                                    }
                                    if (pi.listOriginacao != null)
                                    {
                                        foreach (var item in pi.listOriginacao.Where(s => s.novo || s.alterado || s.excluido))
                                        {
                                            if (item.excluido)
                                                result = CRM_Mobile.Data.com.pelnedex.arquitetura.regras.originacao.RegraOriginacao.Excluir(pi.idPlanoDeInsumo, item.IDOriginacao, false);
                                            else
                                            {
                                                item.IDPlanoInsumo = pi.idPlanoDeInsumo;
                                                // An originação entry takes the plan's id and is
                                                // saved with its own novo flag. The first failure
                                                // returns at once.
                                                result = CRM_Mobile.Data.com.pelnedex.arquitetura.regras.originacao.RegraOriginacao.SalvarOuAtualizar(item, false, item.novo);
                                                if (!result.Item1)
                                                    return result;
                                            }
                                        }
                                        // Cleared so a later call does not save the same
                                        // originação entries again.
                                        pi.listOriginacao = null;
                                    }
                                }
                                else
                                    return result;
                            }
                        }

                        // The whole plano safra list is discarded once every plan is handled.
                        atendimento.listPlanoDeInsumo = null;
                    }

                    PossibleError = "Plano de Insumo";
                    if (atendimento.listPlanoDeInsumoParceiro != null)
                    {
                        // The rule methods in this section return bool, so ok tracks each outcome
                        // and result is rebuilt from it with a fixed error text.
                        result = new Tuple<bool, string>(true, null);
                        bool ok = true;
                        foreach (PlanoDeInsumoParceiro pip in atendimento.listPlanoDeInsumoParceiro
                                                              .Where(s => s.novo || s.alterado || s.excluido
                                                              || (s.ListItemPlanoDeInsumoParceiro != null && s.ListItemPlanoDeInsumoParceiro.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0)
                                                              || (s.ListSolicitacaoFaturamento != null && s.ListSolicitacaoFaturamento.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0)))
                        {
                            if (pip.excluido)
                            {
                                // The delete outcome is stored in ok, and no child stage runs for
                                // a deleted plan.
                                ok = RegraPlanoDeInsumoParceiro.excluir(pip.IDPlanoDeInsumoParceiro, false);
                            }
                            else
                            {
                                if (pip.novo || pip.alterado)
                                {
                                    pip.IDAtendimento = atendimento.idAtendimento;
                                    // Only new or changed plans are written. For the others, ok
                                    // keeps its previous value.
                                    ok = RegraPlanoDeInsumoParceiro.SalvarOuAtualizarPlanoDeInsumoParceiro(pip, false);
                                }

                                if (ok)
                                {
                                    PossibleError = "Item Plano de Insumo";
                                    if (pip.ListItemPlanoDeInsumoParceiro != null)
                                    {
                                        foreach (var itemPip in pip.ListItemPlanoDeInsumoParceiro
                                            .Where(s => s.novo || s.alterado || s.excluido)) // novo, alterado, excluido
                                        {
                                            if (itemPip.excluido)
                                                ok = RegraItemPlanoDeInsumoParceiro.excluir(itemPip, false);
                                            else
                                            {
                                                // Each item is tied to its plan's id before saving.
                                                itemPip.IDPlanoDeInsumoParceiro = pip.IDPlanoDeInsumoParceiro;
                                                ok = RegraItemPlanoDeInsumoParceiro.SalvarOuAtualizarItemPlanoDeInsumoParceiro(itemPip, false);

                                                // The tuple carries the error text even when ok is
                                                // true. This is harmless because the method ends
                                                // with (true, null).
                                                result = new Tuple<bool, string>(ok, "Erro ao Salvar Item plano de insumo");
                                                if (!result.Item1)
                                                    return result;
                                            }
                                        }
                                        pip.ListItemPlanoDeInsumoParceiro = null;
                                    }
                                    PossibleError = "Solicitação Faturamento";
                                    if (pip.ListSolicitacaoFaturamento != null)
                                    {
                                        foreach (var solFat in pip.ListSolicitacaoFaturamento
                                            .Where(s => s.novo || s.alterado || s.excluido || (s.ListItemSolicitacaoFaturamento != null && s.ListItemSolicitacaoFaturamento.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0)))
                                        {
                                            // Solicitações are visited when they changed
                                            // themselves or when any of their items changed.
                                            if (solFat.excluido)
                                                ok = RegraSolicitacaoFaturamento.excluir(solFat, false);
                                            else
                                            {
                                                solFat.IDPlanoDeInsumoParceiro = pip.IDPlanoDeInsumoParceiro;
                                                ok = RegraSolicitacaoFaturamento.SalvarOuAtualizarSolicitacaoFaturamento(solFat, false);

                                                result = new Tuple<bool, string>(ok, "Erro ao Salvar Solicitação de faturamento de Plano de Insumo");
                                                if (!result.Item1)
                                                    return result;
                                            }

                                            // The items loop runs for every visited solicitação,
                                            // including one just deleted.
                                            if (solFat.ListItemSolicitacaoFaturamento != null)
                                            foreach (var itemSolFat in solFat.ListItemSolicitacaoFaturamento
                                            .Where(s => s.novo || s.alterado || s.excluido))
                                            {
                                                if (itemSolFat.excluido)
                                                    ok = RegraSolicitacaoFaturamento.excluirItem(itemSolFat, false);
                                                else
                                                {
                                                    // Items are stamped with the plan's id, the same as
                                                    // their solicitação, not with an id of the
                                                    // solicitação.
                                                    itemSolFat.IDPlanoDeInsumoParceiro = pip.IDPlanoDeInsumoParceiro;
                                                    ok = RegraSolicitacaoFaturamento.SalvarOuAtualizarItemSolicitacaoFaturamento(itemSolFat, false);

                                                    result = new Tuple<bool, string>(ok, "Erro ao Salvar Item Solicitação de faturamento de Plano de Insumo");
                                                    if (!result.Item1)
                                                        return result;
                                                }
                                            }
                                        }
                                        pip.ListSolicitacaoFaturamento = null;
                                    }
                                }
                                else
                                {
                                    // A failed plan save stops everything, and its children are
                                    // left unsaved.
                                    return new Tuple<bool, string>(ok, "Erro ao salvar Plano De Insumo Parceiro");
                                }
                            }
                        }

                        // Nulled so a later call does not write the same plans again.
                        atendimento.listPlanoDeInsumoParceiro = null;
                    }

                    PossibleError = "Plano Cultivo";
                    if (atendimento.listPlanoPlantio != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        // Croqui changes count only when the croqui has a point list. A deleted
                        // croqui without points does not make the plan visited.
                        foreach (PlanoPlantio pp in atendimento.listPlanoPlantio.Where(s => s.novo || s.alterado || s.excluido ||
                                    (s.croqui != null && s.croqui.listCroquiPonto != null && (s.croqui.excluido || s.croqui.listCroquiPonto.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0)))) // novo, alterado, excluido, croqui excluido, croqui ponto novo, croqui ponto alterado, croqui ponto excluido
                        {
                            if (pp.excluido)
                                result = RegraPlanoCultivo.Excluir(pp.idPlanoPlantio, false);
                            else
                            {
                                if (pp.novo || pp.alterado) // novo, alterado
                                {
                                    pp.idAtendimento = atendimento.idAtendimento;
                                    // The id is captured before the save and compared with
                                    // pp.idPlanoPlantio afterwards. New plantio, colheita,
                                    // recomendação and vistoria records that still point at the
                                    // old value are re-pointed. For example, a plan held as 7 and
                                    // saved as 1042 moves a new plantio with idPlanoCultivo 7 to
                                    // 1042. This is why this section must run before those
                                    // sections.
                                    long idPlanoPlantioEmMemoria = pp.idPlanoPlantio;
                                    result = RegraPlanoCultivo.SalvarOuAtualizar(pp, false, pp.novo);

                                    if (atendimento.listPlantio != null)
                                    {
                                        // Only the first matching new plantio is re-pointed. A
                                        // second new plantio on the same plan keeps the old id.
                                        var plantio = atendimento.listPlantio.Where(s => s.novo && s.idPlanoCultivo == idPlanoPlantioEmMemoria).FirstOrDefault();
                                        if (plantio != null)
                                            plantio.idPlanoCultivo = pp.idPlanoPlantio;
                                    }

                                    if (atendimento.listColheita != null)
                                    {
                                        var colheita = atendimento.listColheita.Where(s => s.novo && s.idPlanoCultivo == idPlanoPlantioEmMemoria).FirstOrDefault();
                                        if (colheita != null)
                                            colheita.idPlanoCultivo = pp.idPlanoPlantio;
                                    }

                                    if (atendimento.listRecomendacoes != null)
                                    {
                                        // Recommendations and inspections refer to the plan
                                        // through idTalhao rather than idPlanoCultivo.
                                        var recomendacao = atendimento.listRecomendacoes.Where(s => s.novo && s.idTalhao == idPlanoPlantioEmMemoria).FirstOrDefault();
                                        if (recomendacao != null)
                                            recomendacao.idTalhao = pp.idPlanoPlantio;
                                    }

                                    if (atendimento.listVistoria != null)
                                    {
                                        var vistoria = atendimento.listVistoria.Where(s => s.novo && s.idTalhao == idPlanoPlantioEmMemoria).FirstOrDefault();
                                        if (vistoria != null)
                                            vistoria.idTalhao = pp.idPlanoPlantio;
                                    }
                                }

                                PossibleError = "Croqui Plano Cultivo";
                                if (result.Item1)
                                {
                                    if (pp.croqui != null && pp.croqui.listCroquiPonto != null)
                                    {
                                        // A croqui flagged excluido is deleted as a whole, and its
                                        // individual point flags are ignored.
                                        if (pp.croqui.excluido) // novo, alterado, excluido
                                            result = RegraCroqui.Excluir(pp.croqui.idCroqui, pp.croqui.tableCroqui, pp.croqui.tableCroquiPonto, false);
                                        else
                                        {
                                            foreach (CroquiPonto cp in pp.croqui.listCroquiPonto.Where(s => s.novo || s.alterado || s.excluido))
                                            {
                                                if (cp.excluido)
                                                    result = RegraCroqui.ExcluirCroquiPonto(cp.idCroqui, cp.idCroquiPonto, cp.tableCroquiPonto, false);
                                                else
                                                {
                                                    // Points take the plan's id as their idCroqui.
                                                    cp.idCroqui = pp.idPlanoPlantio;
                                                    result = RegraCroqui.SalvarOuAtualizarCroquiPonto(cp, false, cp.novo);
                                                    if (!result.Item1)
                                                        return result;
                                                }
                                            }
                                        }
                                        // Dropping the croqui keeps its points from being written
                                        // again on a later call.
                                        pp.croqui = null;
                                    }
                                }
                                else
                                    return result;
                            }

                        }

                        // Nulled after all plans, so the re-pointed children below now carry
                        // stored plan ids.
                        atendimento.listPlanoPlantio = null;
                    }

                    PossibleError = "Plantio";
                    if (atendimento.listPlantio != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        foreach (Plantio pl in atendimento.listPlantio.Where(s => s.novo || s.alterado || s.excluido)) // novo, alterado, excluido
                        {
                            if (pl.excluido)
                            {
                                // A plantio to delete must have an idPlantio. Productivity is
                                // recalculated after the delete when the safra has an occurrence
                                // or an inspection.
                                result = RegraPlantio.Excluir(pl.idPlantio.Value);
                                if (SafraRepository.Instance.findSafraTemOcorrencia(pl.idSafra, atendimento.idParceiro) || SafraRepository.Instance.findSafraTemVistoria(pl.idSafra, atendimento.idParceiro))
                                {
                                    OcorrenciaIdentificadaRepository.Instance.recalculaProdutividadeDoProdutor(pl.idSafra, atendimento.idParceiro);
                                }
                            }
                            else
                            {
                                pl.idAtendimento = atendimento.idAtendimento;

                                // The save is rejected with the duplicate message when another
                                // planting already matches the key of talhao, variety, partner,
                                // safra and property. A new planting may have no match; a changed
                                // one may match only itself.
                                if (PlantioColheitaRepository.Instance.GetListPlantioByChaveValidaUnicidadePlantio(pl.IDTalhaoFisico, pl.idVariedade, atendimento.idParceiro, pl.idSafra, pl.idPropriedade).Count() > (pl.novo ? 0 : 1))
                                {
                                    result = new Tuple<bool, string>(false, "Já existe um plantio com essa combinação de Safra, Propriedade, Talhao e Variedade.");
                                    return result;
                                }

                                // Productivity is recalculated after the save attempt even when
                                // the save failed. The failure is returned right after.
                                result = RegraPlantio.SalvarOuAtualizar(pl, false, pl.novo);
                                if (SafraRepository.Instance.findSafraTemOcorrencia(pl.idSafra, atendimento.idParceiro) || SafraRepository.Instance.findSafraTemVistoria(pl.idSafra, atendimento.idParceiro))
                                {
                                    OcorrenciaIdentificadaRepository.Instance.recalculaProdutividadeDoProdutor(pl.idSafra, atendimento.idParceiro);
                                }
                                if (!result.Item1)
                                    return result;
                            }
                        }

                        // Plantios are nulled only after all were saved without error.
                        atendimento.listPlantio = null;
                    }

                    PossibleError = "Questionário Aplicado";
                    if (atendimento.listQuestionario != null)
                    {
                        result = new Tuple<bool, string>(true, null);
                        foreach (QuestionarioAplicado qa in atendimento.listQuestionario.Where(s => s.novo || s.alterado || s.excluido)) // novo, alterado, excluido
                        {
                            if (qa.excluido)
                                result = RegraQuestionarioAplicado.Excluir(qa.idQuestionarioAplicado.Value, false);
                            else
                            {
                                qa.idAtendimento = atendimento.idAtendimento;
                                // Questionnaires are saved without the novo flag passed to the
                                // other rule classes.
                                result = RegraQuestionarioAplicado.SalvarOuAtualizar(qa, false);

                                if (!result.Item1)
                                    return result;
                            }
                        }

                        atendimento.listQuestionario = null;
                    }

                    PossibleError = "Colheita";
                    if (atendimento.listColheita != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        // ToList takes a snapshot of the filtered colheitas before the rule calls
                        // run.
                        foreach (Colheita c in atendimento.listColheita.Where(s => s.novo || s.alterado || s.excluido).ToList()) // novo, alterado, excluido
                        {
                            if (c.excluido)
                                result = RegraColheita.Excluir(c.idColheita.Value, false);
                            else
                            {
                                c.idAtendimento = atendimento.idAtendimento;
                                result = RegraColheita.SalvarOuAtualizar(c, false, c.novo);
                                if (!result.Item1)
                                    return result;
                            }
                        }

                        atendimento.listColheita = null;
                    }

                    PossibleError = "Recomendação";
                    if (atendimento.listRecomendacoes != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        foreach (Recomendacao r in atendimento.listRecomendacoes.Where(s => s.novo || s.alterado || s.excluido)) // novo, alterado, excluido
                        {
                            if (r.excluido)
                                result = RegraRecomendacao.Excluir(r.idRecomendacao.Value);
                            else
                            {
                                r.idAtendimento = atendimento.idAtendimento;
                                result = RegraRecomendacao.SalvarOuAtualizar(r, false, r.novo);
                                if (!result.Item1)
                                    return result;
                            }
                        }

                        atendimento.listRecomendacoes = null;
                    }

                    PossibleError = "Vistoria";
                    if (atendimento.listVistoria != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        // Inspections whose images changed or were reordered are visited even when
                        // the inspection itself is unchanged.
                        foreach (Vistoria v in atendimento.listVistoria.Where(s => s.novo || s.alterado || s.excluido || s.listVistoriaImagem?.Where(s2 => s2.novo || s2.alterado || s2.excluido || s2.alteradoOrdem).Count() > 0)) // novo, alterado, excluido, imagem nova, imagem alterada, imagem excluida, imagem alterado ordem
                        {
                            if (v.excluido)
                                result = RegraVistoria.Excluir(v.idVistoria.Value, false);
                            else
                            {
                                if (v.novo || v.alterado) // novo, alterado
                                {
                                    v.idAtendimento = atendimento.idAtendimento;
                                    result = RegraVistoria.SalvarOuAtualizar(v, false, v.novo);
                                    // A failed inspection save returns right away, before any of
                                    // its images are touched.
                                    if (!result.Item1)
                                        return result;
                                }

                                PossibleError = "Imagens Vistoria";
                                if (result.Item1)
                                {
                                    if (v.listVistoriaImagem != null)
                                    {
                                        foreach (OcorrenciaVistoriaImagem vi in v.listVistoriaImagem.Where(s => s.novo || s.alterado || s.excluido || s.alteradoOrdem)) // novo, alterado, excluido, alterado ordem
                                        {
                                            if (vi.excluido)
                                                result = RegraVistoriaImagem.Excluir(vi.idVistoriaImagem.Value, false);
                                            else
                                            {
                                                // Images are tied to the inspection's id after its
                                                // save.
                                                vi.idVistoria = v.idVistoria;
                                                result = RegraVistoriaImagem.SalvarOuAtualizar(vi, false, vi.novo);
                                                if (!result.Item1)
                                                    return result;
                                            }
                                        }
                                    }

                                    // The image list is cleared even when there were no images.
                                    v.listVistoriaImagem = null;
                                }
                                else
                                    return result;
                            }
                        }

                        atendimento.listVistoria = null;
                    }

                    PossibleError = "Insumo Aplicado";
                    if (atendimento.listInsumoAplicado != null)
                    {
                        result = new Tuple<bool, string>(true, null);

                        foreach (InsumoAplicado ia in atendimento.listInsumoAplicado.Where(s => s.novo || s.alterado || s.excluido)) // novo, alterado, excluido
                        {
                            if (ia.excluido)
                                result = RegraInsumoAplicado.Excluir(ia.idinsumoaplicado, false);
                            else
                            {
                                // The visit id goes into the lowercase idatendimento field of each
                                // applied input.
                                ia.idatendimento = atendimento.idAtendimento;
                                result = RegraInsumoAplicado.SalvarOuAtualizar(ia, false, ia.novo);
                                if (!result.Item1)
                                    return result;
                            }
                        }

                        atendimento.listInsumoAplicado = null;
                    }

                    PossibleError = "Local";
                    // Locais belong to the partner loaded in RegraParceiro, not to the visit, yet
                    // they are saved as part of the visit's dependents.
                    if (RegraParceiro.parceiro != null && RegraParceiro.parceiro.listLocal != null)
                    {
                        foreach (Local l in RegraParceiro.parceiro.listLocal.Where(s => s.novo || s.alterado)) // novo, alterado
                        {
                            //Substituindo a vírgula por ponto, conforme o banco de dados.
                            if (!l.latitude.IsNullOrEmpty())
                                l.latitude = l.latitude.Replace(",", ".");

                            if (!l.longitude.IsNullOrEmpty())
                                l.longitude = l.longitude.Replace(",", ".");

                            // Each local is re-stamped with the visit's partner before saving.
                            // Only new and changed locais are written; flagged deletions are not
                            // handled here.
                            l.idParceiro = atendimento.idParceiro;
                            result = RegraLocal.SalvarOuAtualizar(l, false, l.novo, 3);  // salva 
                            if (!result.Item1)
                                return result;
                        }

                        // The partner's whole local list is dropped afterwards, so screens must
                        // reload it.
                        RegraParceiro.parceiro.listLocal = null;
                    }

                    PossibleError = "Pré Plantio";
                    if (atendimento.listPrePlantio != null)
                    {
                        foreach (PrePlantio item in atendimento.listPrePlantio)
                        {
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Problemas ao Salvar dependentes(SalvarOuAtualizarDependentes)");
                // For example, a failure while saving a vistoria image yields "Problemas ao Salvar
                // dependentes (Imagens Vistoria).".
                return new Tuple<bool, string>(false, "Problemas ao Salvar dependentes" + (!string.IsNullOrEmpty(PossibleError) ? " (" + PossibleError + ")." : "."));
            }

            // Success is reported even for trip-bound records, where nothing was written.
            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Verificar se algum dado do atendiemtno foi alterado.
        /// </summary>
        /// 
        public static bool AlterouRegistros()
        {
            // The property getter creates a record when none exists, so this test does not return
            // false in practice. The method returns true at the first list holding any pending
            // change. Lists already nulled by SalvarOuAtualizarDependentes count as unchanged.
            if (atendimento == null)
                return false;

            if (atendimento.listServicoAtendimento != null)
            {
                // A service counts when it changed itself or when any image is new, changed,
                // deleted or reordered.
                var registrosAlterados = atendimento.listServicoAtendimento.Where(s =>
                    s.novo || s.alterado || s.excluido ||
                    (s.listServicoAtendimentoImagem != null && s.listServicoAtendimentoImagem.Where(s2 => s2.novo || s2.alterado || s2.excluido || s2.alteradoOrdem).Count() > 0) // novo, alterado, excluido, imagem nova, imagem alterada, imagem excluida, imagem alterado ordem
                ).Count();

                if (registrosAlterados > 0)
                    return true;
            }

            if (atendimento.listPlanoDeInsumo != null)
            {
                // Planos safra are checked twice, first through their planned inputs and then
                // through their originação entries.
                var registrosAlterados = atendimento.listPlanoDeInsumo.Where(s =>
                    s.novo || s.alterado || s.excluido ||
                    (s.listInsumoPlanejado != null && s.listInsumoPlanejado.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0) // novo, alterado, excluido, insumo novo, insumo alterado, insumo excluido
                ).Count();

                if (registrosAlterados > 0)
                    return true;
            }

            if (atendimento.listPlanoDeInsumo != null)
            {
                var registrosAlterados = atendimento.listPlanoDeInsumo.Where(s =>
                    s.novo || s.alterado || s.excluido ||
                    (s.listOriginacao != null && s.listOriginacao.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0) // novo, alterado, excluido, Originacao novo, Originacao alterado, Originacao excluido
                ).Count();

                if (registrosAlterados > 0)
                    return true;
            }

            if (atendimento.listPlanoDeInsumoParceiro != null)
            {
                // Partner input plans count through their own flags, their items or their billing
                // requests. Billing-request items are not inspected here.
                var registrosAlterados = atendimento.listPlanoDeInsumoParceiro.Where(s =>
                    s.novo || s.alterado || s.excluido ||
                    (s.ListItemPlanoDeInsumoParceiro != null && s.ListItemPlanoDeInsumoParceiro.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0) ||
                    (s.ListSolicitacaoFaturamento != null && s.ListSolicitacaoFaturamento.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0)
                ).Count();

                if (registrosAlterados > 0)
                    return true;
            }

            if (atendimento.listPlanoPlantio != null)
            {
                // Besides the point flags, a croqui flagged novo, alterado or excluido also marks
                // its plan as changed.
                var registrosAlterados = atendimento.listPlanoPlantio.Where(s =>
                    s.novo || s.alterado || s.excluido ||
                    (s.croqui != null && (s.croqui.novo || s.croqui.alterado || s.croqui.excluido || (s.croqui != null && s.croqui.listCroquiPonto != null && s.croqui.listCroquiPonto.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0)))) // novo, alterado, excluido, croqui novo, croqui alterado, croqui excluido, croqui ponto novo, croqui ponto alterado, croqui ponto excluido
                .Count();

                if (registrosAlterados > 0)
                    return true;
            }

            if (atendimento.listPlantio != null)
            {
                var registrosAlterados = atendimento.listPlantio.Where(s =>
                    s.novo || s.alterado || s.excluido // novo, alterado, excluido
                ).Count();
                if (registrosAlterados > 0)
                    return true;
            }

            if (atendimento.listColheita != null)
            {
                var registrosAlterados = atendimento.listColheita.Where(s =>
                    s.novo || s.alterado || s.excluido // novo, alterado, excluido
                ).Count();

                if (registrosAlterados > 0)
                    return true;
            }

            if (atendimento.listRecomendacoes != null)
            {
                var registrosAlterados = atendimento.listRecomendacoes.Where(s =>
                    s.novo || s.alterado || s.excluido // novo, alterado, excluido
                ).Count();

                if (registrosAlterados > 0)
                    return true;
            }

            if (atendimento.listVistoria != null)
            {
                // Inspection images count when new, changed or deleted. Reordering alone is not
                // checked here.
                var registrosAlterados = atendimento.listVistoria.Where(s =>
                    s.novo || s.alterado || s.excluido ||
                    (s.listVistoriaImagem != null && s.listVistoriaImagem.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0) // novo, alterado, excluido, imagem novo, imagem alterado, imagem excluido
                ).Count();

                if (registrosAlterados > 0)
                    return true;
            }

            if (atendimento.listQuestionario != null)
            {
                var registrosAlterados = atendimento.listQuestionario.Where(s =>
                    s.novo || s.alterado || s.excluido // novo, alterado, excluido
                ).Count();

                if (registrosAlterados > 0)
                    return true;
            }

            if (atendimento.listInsumoAplicado != null)
            {
                var registrosAlterados = atendimento.listInsumoAplicado.Where(s =>
                    s.novo || s.alterado || s.excluido // novo, alterado, excluido
                ).Count();

                if (registrosAlterados > 0)
                    return true;
            }

            // Pending locais on the loaded partner also count as unsaved visit changes.
            if (RegraParceiro.parceiro != null && RegraParceiro.parceiro.listLocal != null)
            {
                var registrosAlterados = RegraParceiro.parceiro.listLocal.Where(s =>
                    s.novo || s.alterado // novo, alterado
                ).Count();

                if (registrosAlterados > 0)
                    return true;
            }

            // false means nothing is pending, so leaving the screen loses no work.
            return false;
        }

        public static bool AlterouRegistrosPedido(Atendimento atendimento)
        {
            // Compares the record with its stored copy and returns true at the first difference,
            // or when no stored copy exists. Strings are compared with null read as empty, so a
            // null contato against a stored "" counts as unchanged.
            Atendimento atendimentoFromDB = atendimentoDAO.findAtendimento(atendimento);

            if (atendimentoFromDB == null)
            {
                return true;
            }

            if (!(atendimentoFromDB.contato ?? string.Empty).Equals(atendimento.contato ?? string.Empty))
            {
                return true;
            }

            // The ids and dates are compared with Equals, so a null on one side and a value on the
            // other counts as a change.
            if (!(atendimentoFromDB.idTipoAtendimento).Equals(atendimento.idTipoAtendimento))
            {
                return true;
            }

            if (!atendimentoFromDB.idViagem.Equals(atendimento.idViagem))
            {
                return true;
            }

            if (!(atendimentoFromDB.latitude ?? string.Empty).Equals(atendimento.latitude ?? string.Empty))
            {
                return true;
            }

            if (!(atendimentoFromDB.longitude ?? string.Empty).Equals(atendimento.longitude ?? string.Empty))
            {
                return true;
            }

            if (!(atendimentoFromDB.statusgps ?? string.Empty).Equals(atendimento.statusgps ?? string.Empty))
            {
                return true;
            }

            if (!(atendimentoFromDB.endereco ?? string.Empty).Equals(atendimento.endereco ?? string.Empty))
            {
                return true;
            }

            if (!(atendimentoFromDB.dataInicio).Equals(atendimento.dataInicio))
            {
                return true;
            }

            if (!(atendimentoFromDB.horaInicio ?? string.Empty).Equals(atendimento.horaInicio ?? string.Empty))
            {
                return true;
            }

            if (!(atendimentoFromDB.dataFim).Equals(atendimento.dataFim))
            {
                return true;
            }

            if (!(atendimentoFromDB.horaFim ?? string.Empty).Equals(atendimento.horaFim ?? string.Empty))
            {
                return true;
            }

            if (!(atendimentoFromDB.idLocal).Equals(atendimento.idLocal))
            {
                return true;
            }

            if (!(atendimentoFromDB.IDGrupoDeCompra).Equals(atendimento.IDGrupoDeCompra))
            {
                return true;
            }

            // The signature bytes are compared only when one side has them. A null signature reads
            // as an empty array, so null against a zero-length array counts as unchanged.
            if (atendimento.assinatura != null || atendimentoFromDB.assinatura != null)
            {
                var valor1 = atendimentoFromDB.assinatura != null ? atendimentoFromDB.assinatura : new byte[0];
                var valor2 = atendimento.assinatura != null ? atendimento.assinatura : new byte[0];

                if (!valor1.SequenceEqual(valor2))
                {
                    return true;
                }
            }

            // No compared field differs, so SalvarOuAtualizar skips the database write.
            return false;
        }

        /// <summary>
        /// Método que limpa os registros em memória.
        /// </summary>
        /// 
        public static void LimparMemoria()
        {
            // Drops the in-memory dependent lists so the next screen reloads them. The vistoria,
            // sanitary-control, dairy-herd and pré-plantio lists are left as they are. Reading
            // atendimento here also creates a new record when none is set.
            if (atendimento != null)
            {
                if (atendimento.listServicoAtendimento != null)
                    atendimento.listServicoAtendimento = null;

                if (atendimento.listPlanoDeInsumo != null)
                    atendimento.listPlanoDeInsumo = null;

                if (atendimento.listPlanoDeInsumoParceiro != null)
                    atendimento.listPlanoDeInsumoParceiro = null;

                if (atendimento.listPlanoPlantio != null)
                    atendimento.listPlanoPlantio = null;

                if (atendimento.listPlantio != null)
                    atendimento.listPlantio = null;

                if (atendimento.listColheita != null)
                    atendimento.listColheita = null;

                if (atendimento.listQuestionario != null)
                    atendimento.listQuestionario = null;

                if (atendimento.listRecomendacoes != null)
                    atendimento.listRecomendacoes = null;

                if (atendimento.listInsumoAplicado != null)
                    atendimento.listInsumoAplicado = null;

                // The partner's locais are dropped as well, matching the lists that
                // AlterouRegistros checks.
                if (RegraParceiro.parceiro != null && RegraParceiro.parceiro.listLocal != null)
                    RegraParceiro.parceiro.listLocal = null;
            }
            // The corrective-agenda flag is reset on every call.
            AgendaAcaoCorretiva = false;
        }

        /// <summary>
        /// Método que verifica se o serviço de atendimento tem dependentes que requerem inclusão de imagem. 
        /// </summary>
        /// <param name="idAtendimento">ID do atendimento</param>
        /// <returns>Tupla com resultado da operação, sendo true se tem itens sem imagens e false, se não tem pendência e mensagem</returns>
        public static Tuple<bool, string> ExistemDadosObrigatorios(long idAtendimento, long? idViagem)
        {
            // Item1 true means required data is missing, and Item2 carries either literal text or
            // a translation key. The checks run in order; the trip check may set false, while the
            // later checks only set true, so the last failing check's message is the one returned.
            Tuple<bool, string> resultValidation = new Tuple<bool, string>(false, null);

            try
            {
                // The branch parameter is also stored on the record as requerServicoAtendimento.
                atendimento.requerServicoAtendimento = DCParametro.getParameterValue("ATENDIMENTO_REQUER_SERVICO", MobileContext.Instance.getIdFilial(), false) == "1";
                // In image mode, a visit needs at least one service, and every remaining service
                // needs at least one image that is not deleted. Either failure returns at once.
                if (atendimentoRequerServicoComImagem)
                {
                    // When nothing is in memory for a stored visit, services and their images are
                    // loaded from the database. This leaves them on the shared record for later
                    // saves.
                    if (atendimento.listServicoAtendimento == null && idAtendimento != 0)
                    {
                        atendimento.listServicoAtendimento = servicoAtendimentoDAO.findServicoAtendimento(idAtendimento, ignorarExcluidos: true);

                        foreach (ServicoAtendimento s in atendimento.listServicoAtendimento)
                        {
                            List<ServicoAtendimentoImagem> listImagem2 = servicoAtendimentoDAO.findServicoAtendimentoImagens(s.idServicoAtendimento.Value);
                            s.listServicoAtendimentoImagem = listImagem2;
                            // The loop stops at the first service with no images. The services
                            // after it keep a null image list, which the test below also treats as
                            // missing.
                            if (listImagem2.Count == 0)
                            {
                                resultValidation = new Tuple<bool, string>(true, "Existem serviços sem imagens incluídas.");
                                break;
                            }
                        }
                    }

                    if (atendimento.listServicoAtendimento == null || atendimento.listServicoAtendimento.Where(s => !s.excluido).Count() == 0)
                    {
                        resultValidation = new Tuple<bool, string>(true, "É necessário incluir um Serviço com Imagem.");
                        return resultValidation;
                    }
                    else if (atendimento.listServicoAtendimento.Where(s => !s.excluido && (s.listServicoAtendimentoImagem == null || s.listServicoAtendimentoImagem.Where(s2 => !s2.excluido).Count() == 0)).Count() > 0)
                    {
                        resultValidation = new Tuple<bool, string>(true, "Existem serviços sem imagens incluídas.");
                        return resultValidation;
                    }

                    resultValidation = new Tuple<bool, string>(false, null);
                }

                // Applies only to records opened from a trip. A missing VIAGEM_REQUER_SERVICO
                // parameter reads as "0".
                if (idViagem.HasValue && atendimento.originouDeViagem)
                {
                    var requerServico = DCParametro.getParameterValue("VIAGEM_REQUER_SERVICO", MobileContext.Instance.getIdFilial(), false) ?? "0";

                    if (requerServico.Equals("1"))
                    {
                        if (atendimento.listServicoAtendimento == null && idAtendimento != 0)
                            atendimento.listServicoAtendimento = servicoAtendimentoDAO.findServicoAtendimento(idAtendimento, ignorarExcluidos: true);

                        if (atendimento.listServicoAtendimento == null || atendimento.listServicoAtendimento.Where(s => !s.excluido).Count() == 0)
                            resultValidation = new Tuple<bool, string>(true, "TRDZ_MSG_RegraAtendimento_NecessarioIncluirUmServico");
                        else
                            resultValidation = new Tuple<bool, string>(false, null);
                    }
                }

                // Skipped when the visit was opened from the partner screen.
                if (atendimento.requerServicoAtendimento && !origemTelaDeParceiro)
                {
                    // By operator precedence the services are reloaded when the list is null, or
                    // when it is empty and the visit has a nonzero id.
                    if (atendimento.listServicoAtendimento == null || !atendimento.listServicoAtendimento.Any() && idAtendimento != 0)
                    {
                        atendimento.listServicoAtendimento = servicoAtendimentoDAO.findServicoAtendimento(idAtendimento, ignorarExcluidos: true);
                    }
                    if (atendimento.listServicoAtendimento != null)
                    {

                        if (atendimento.listServicoAtendimento.Where(s => !s.excluido).Count() == 0)
                            resultValidation = new Tuple<bool, string>(true, "TRDZ_MSG_RegraAtendimento_NecessarioIncluirUmServico");
                    }
                    else
                    {
                        resultValidation = new Tuple<bool, string>(true, "TRDZ_MSG_RegraAtendimento_NecessarioIncluirUmServico");
                    }

                }

                // Runs in every case, and as a side effect gives services without an image list an
                // empty one.
                if (!ValidaImagens())
                {
                    resultValidation = new Tuple<bool, string>(true, "Existe(m) imagen(s) obrigatória(s) não informada(s).");
                }
            }
            catch (Exception ex)
            {
                // On an exception, Item1 is false ("nothing missing") while Item2 holds the error,
                // so callers that test only Item1 carry on as if the data were complete.
                return new Tuple<bool, string>(false, ex.Message);
            }

            return resultValidation;
        }

        public static bool ValidaImagens()
        {
            // Each service that is not deleted must hold at least QuantidaDeImagemObrigatoria
            // images that are not deleted. For example, a requirement of 2 with three images, one
            // deleted, counts 2 and passes.
            if (atendimento.listServicoAtendimento != null)
            {
                foreach (var item in atendimento.listServicoAtendimento.Where(x => !x.excluido))
                {
                    // Null image lists are replaced by empty ones on the shared record, which
                    // stays that way after the check.
                    if (item.listServicoAtendimentoImagem == null)
                        item.listServicoAtendimentoImagem = new List<ServicoAtendimentoImagem>();
                    if (item.listServicoAtendimentoImagem.Where(x => !x.excluido).ToList().Count < item.QuantidaDeImagemObrigatoria)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Método que verifica se o serviço respeita as configurações de quantidade mínimas e máximas de caracteres configurados na filial referentes ao campo descricao do serviço e imagem.
        /// </summary>
        /// <param name="idAtendimento">ID do atendimento</param>
        /// <returns>Tupla com resultado da operação, com o resultado sendo true se a validação inválida e false para válida, acompanhado da mensagem de validação para os erros encontrados.</returns>
        public static Tuple<bool, string> ValidaTamanhoObservacaoServicoEImagem(long idAtendimento)
        {
            // Item1 true means invalid. A limit set on a service overrides the filial
            // configuration, 0 on the service means "use the configuration", and 0 in the
            // configuration means no limit. For example, with a configured minimum of 10, a
            // service minimum of 0 gives 10 and a service minimum of 5 gives 5.
            try
            {
                int quantidadeCaractereMinimaObservacao;
                int quantidadeCaractereMaximoObservacao;
                int quantidadeCaractereMinimaObservacaoServicoImagem;
                int quantidadeCaractereMaximaObservacaoServicoImagem;

                // A missing configuration reads as "0". A non-numeric value makes Convert.ToInt32
                // throw, which the catch turns into a pass.
                quantidadeCaractereMinimaObservacao = Convert.ToInt32(configuracaoDAO.GetValorConfiguracao(DCConfiguracao.SERVICO_OBS_QTDE_CARACTERES_MINIMA) ?? "0");
                quantidadeCaractereMaximoObservacao = Convert.ToInt32(configuracaoDAO.GetValorConfiguracao(DCConfiguracao.SERVICO_OBS_QTDE_CARACTERES_MAXIMA) ?? "0");
                quantidadeCaractereMinimaObservacaoServicoImagem = Convert.ToInt32(configuracaoDAO.GetValorConfiguracao(DCConfiguracao.SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MINIMA) ?? "0");
                quantidadeCaractereMaximaObservacaoServicoImagem = Convert.ToInt32(configuracaoDAO.GetValorConfiguracao(DCConfiguracao.SERVICO_OBS_IMAGEM_QTDE_CARACTERES_MAXIMA) ?? "0");

                // An empty list is treated like a missing one, and a stored visit's services are
                // loaded from the database.
                if ((atendimento.listServicoAtendimento?.Count ?? 0) == 0 && idAtendimento != 0)
                {
                    atendimento.listServicoAtendimento = servicoAtendimentoDAO.findServicoAtendimento(idAtendimento, ignorarExcluidos: true);
                }

                if (atendimento.listServicoAtendimento != null && atendimento.listServicoAtendimento.Count > 0)
                {
                    foreach (var item in atendimento.listServicoAtendimento.Where(x => !x.excluido))
                    {
                        int quantidadeMinimaDeCaracteres = (item.minimoCaracteresObservacao ?? 0) == 0
                            ? quantidadeCaractereMinimaObservacao
                            : item.minimoCaracteresObservacao ?? 0;

                        // The safra requirement is enforced here only while AgendaAcaoCorretiva is
                        // set.
                        if (AgendaAcaoCorretiva && item.requerSafra && !item.idSafra.HasValue)
                        {
                            return new Tuple<bool, string>(true, "Serviço requer Safra.");
                        }

                        if (quantidadeMinimaDeCaracteres > 0)
                        {
                            // A null description fails any positive minimum but never fails the
                            // maximum.
                            if (item.observacao == null || item.observacao.Length < quantidadeMinimaDeCaracteres)
                            {
                                return new Tuple<bool, string>(true, "Descrição de um ou mais serviços possui quantidade de caracteres inferior à quantidade mínima.");
                            }
                        }

                        int quantidadeMaximaDeCaracteres = (item.maximoCaracteresObservacao ?? 0) == 0
                            ? quantidadeCaractereMaximoObservacao
                            : item.maximoCaracteresObservacao ?? 0;

                        if (quantidadeMaximaDeCaracteres > 0)
                        {
                            if (item.observacao != null && item.observacao.Length > quantidadeMaximaDeCaracteres)
                            {
                                return new Tuple<bool, string>(true, "Descrição de um ou mais serviços possui quantidade de caracteres superior à quantidade máxima.");
                            }
                        }

                        // Image limits are resolved once per service and then applied to each of
                        // its images that is not deleted.
                        int quantidadeMinimaDeCaracteresImagens = (item.minimoCaracteresImagem ?? 0) == 0
                            ? quantidadeCaractereMinimaObservacaoServicoImagem
                            : item.minimoCaracteresImagem ?? 0;

                        int quantidadeMaximaDeCaracteresImagens = (item.maximoCaracteresImagem ?? 0) == 0
                            ? quantidadeCaractereMaximaObservacaoServicoImagem
                            : item.maximoCaracteresImagem ?? 0;

                        if (item.listServicoAtendimentoImagem != null && item.listServicoAtendimentoImagem.Count > 0)
                        {
                            foreach (var item2 in item.listServicoAtendimentoImagem.Where(x => !x.excluido))
                            {
                                if (quantidadeMinimaDeCaracteresImagens > 0)
                                {
                                    if (item2.observacao == null || item2.observacao.Length < quantidadeMinimaDeCaracteresImagens)
                                        return new Tuple<bool, string>(true, "Descrição de uma ou mais imagens possui quantidade de caracteres inferior à quantidade mínima.");
                                }

                                if (quantidadeMaximaDeCaracteresImagens > 0)
                                {
                                    if (item2.observacao != null && item2.observacao.Length > quantidadeMaximaDeCaracteresImagens)
                                        return new Tuple<bool, string>(true, "Descrição de uma ou mais imagens possui quantidade de caracteres superior à quantidade máxima.");
                                }
                            }
                        }
                    }
                }

                // All services and images fit their limits.
                return new Tuple<bool, string>(false, null);
            }
            catch (Exception ex)
            {
                // As in ExistemDadosObrigatorios, an exception reports "valid" with the error text
                // in Item2.
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Verifica se os serviços selecionados requerem oportunidade. Caso positivo e campo não esteja preenchido, o salvamento não é permitido.
        /// </summary>
        /// <param name="idAtendimento"></param>
        /// <returns></returns>
        public static Tuple<bool, string> ValidaServicoPossuiOportunidadeObrigatoria(long idAtendimento)
        {
            // Item1 true means a service that requires an opportunity has none. The method stops
            // at the first such service. An empty list is reloaded from the database for a stored
            // visit.
            Tuple<bool, string> resultValidation = new Tuple<bool, string>(false, null);

            try
            {
                if ((atendimento.listServicoAtendimento?.Count ?? 0) == 0 && idAtendimento != 0)
                {
                    atendimento.listServicoAtendimento = servicoAtendimentoDAO.findServicoAtendimento(idAtendimento, ignorarExcluidos: true);
                }

                if (atendimento.listServicoAtendimento != null && atendimento.listServicoAtendimento.Count > 0)
                {
                    foreach (var item in atendimento.listServicoAtendimento.Where(x => !x.excluido))
                    {
                        if (item.requerOportunidade && !item.IDOportunidade_Servico.HasValue)
                        {
                            return new Tuple<bool, string>(true, "Favor editar os serviços que requerem Oportunidade e preencher os campos obrigatórios.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception yields (false, message), which callers read as passing.
                return new Tuple<bool, string>(false, ex.Message);
            }

            return resultValidation;
        }

        /// <summary>
        /// Retorna o local mais próximo.
        /// </summary>
        /// <param name="idParceiro">Id Parceiro.</param>
        /// <param name="geoCoordinate">Coordenadas do ponto para ser checado.</param>
        /// <returns>Retorna o local mais próximo.</returns>
        public static Local LocalMaisProximo(long idParceiro, GeoCoordinate geoCoordinate, long? idLocal)
        {
            // Returns null when no coordinate is given or no candidate has both coordinates. The
            // winner gets distanciaDoLocalAtual set on the object itself, which may be one of the
            // partner's in-memory locais.
            Local localMaisProximo = null;
            if (geoCoordinate != null)
            {
                // The loaded partner's local list is used as it is when present. Otherwise locais
                // with both coordinates are read from the repository.
                List<Local> locais = RegraParceiro.parceiro != null && RegraParceiro.parceiro.listLocal != null ? RegraParceiro.parceiro.listLocal : LocalRepository.Instance.findCoordenadasPorParceiro(idParceiro).Where(s => !s.latitude.IsNullOrEmpty() && !s.longitude.IsNullOrEmpty()).ToList();

                // With an idLocal the search is limited to that single local, so the result is its
                // distance or null.
                if (idLocal.HasValue)
                    locais = locais.Where(localFilter => localFilter.idLocal == idLocal.Value).ToList();

                var localDistancia = (from localMaisProximoFirst in (from localMaisProximoSecond in locais
                                                                     where !string.IsNullOrEmpty(localMaisProximoSecond.latitude) && !string.IsNullOrEmpty(localMaisProximoSecond.longitude)
                                                                     select localMaisProximoSecond).Select(s => new
                                                                     {
                                                                         // Coordinates are parsed with comma turned into dot
                                                                         // under the invariant culture, so "-23,5" and
                                                                         // "-23.5" both give -23.5. A text that is not a
                                                                         // number throws.
                                                                         idLocal = s.idLocal,
                                                                         menorDistancia = new GeoCoordinate(double.Parse(s.latitude.Replace(",", "."), CultureInfo.InvariantCulture), double.Parse(s.longitude.Replace(",", "."), CultureInfo.InvariantCulture)).DistanceReal(geoCoordinate)
                                                                     })
                                      orderby localMaisProximoFirst.menorDistancia.Value
                                      select localMaisProximoFirst).FirstOrDefault();
                if (localDistancia != null)
                {
                    // The local is fetched again by id from the same list. With duplicate ids, the
                    // first one wins.
                    localMaisProximo = (from localMaisProximoSecond in locais
                                        where localMaisProximoSecond.idLocal == localDistancia.idLocal
                                        select localMaisProximoSecond).FirstOrDefault();
                    localMaisProximo.distanciaDoLocalAtual = localDistancia.menorDistancia.Value;
                }
            }
            return localMaisProximo;
        }

        /// <summary>
        /// Retorna o local mais próximo.
        /// </summary>
        /// <param name="idParceiro">Id Parceiro.</param>
        /// <param name="geoCoordinate">Coordenadas do ponto para ser checado.</param>
        /// <returns>Retorna o local mais próximo.</returns>
        public static Propriedade PropriedadeMaisProxima(long idParceiro, GeoCoordinate geoCoordinate)
        {
            // Works like LocalMaisProximo but over propriedades, with no single-record filter. The
            // distance is also written onto the returned propriedade.
            Propriedade localMaisProximo = null;
            if (geoCoordinate != null)
            {
                // The partner's in-memory propriedades are used when loaded. Otherwise the
                // repository's propriedades with both coordinates are used.
                List<Propriedade> propriedades = RegraParceiro.parceiro != null && RegraParceiro.parceiro.listPropriedade != null ? RegraParceiro.parceiro.listPropriedade : PropriedadeRepository.Instance.findCoordenadasPorParceiro(idParceiro, true).Where(s => !s.latitude.IsNullOrEmpty() && !s.longitude.IsNullOrEmpty()).ToList();

                var propriedadeDistancia = (from localMaisProximoFirst in (from localMaisProximoSecond in propriedades
                                                                           where !string.IsNullOrEmpty(localMaisProximoSecond.latitude) && !string.IsNullOrEmpty(localMaisProximoSecond.longitude)
                                                                           select localMaisProximoSecond).Select(s => new
                                                                           {
                                                                               idPropriedade = s.idPropriedade,
                                                                               menorDistancia = new GeoCoordinate(double.Parse(s.latitude.Replace(",", "."), CultureInfo.InvariantCulture), double.Parse(s.longitude.Replace(",", "."), CultureInfo.InvariantCulture)).DistanceReal(geoCoordinate)
                                                                           })
                                            orderby localMaisProximoFirst.menorDistancia.Value
                                            select localMaisProximoFirst).FirstOrDefault();
                if (propriedadeDistancia != null)
                {
                    localMaisProximo = (from localMaisProximoSecond in propriedades
                                        where localMaisProximoSecond.idPropriedade == propriedadeDistancia.idPropriedade
                                        select localMaisProximoSecond).FirstOrDefault();

                    // The returned object is changed in place, which may be an item of
                    // RegraParceiro.parceiro.listPropriedade.
                    localMaisProximo.distanciaDoLocalAtual = propriedadeDistancia.menorDistancia.Value;
                }
            }
            return localMaisProximo;
        }

        /// <summary>
        /// Verifica se o parceiro está dentro da distância permitida para realização de atendimento.
        /// </summary>
        /// <param name="distanciaDoLocalAtual">Distância do local atual.</param>
        /// <param name="tipoAtendimento">Id do tipo de atendimento.</param>
        /// <returns></returns>
        public static bool? DentroDaDistanciaPermitidaDeAtendimento(double distanciaDoLocalAtual, TipoAtendimento tipoAtendimento)
        {
            // Returns null when the distance is zero or negative, or when the visit type sets no
            // limit. Otherwise true when the limit is at least the distance: a limit of 500 and a
            // distance of 320.4 gives true. tipoAtendimento must not be null.
            if (distanciaDoLocalAtual > 0)
            {
                if (tipoAtendimento.distanciaAtendimento.HasValue)
                {
                    return tipoAtendimento.distanciaAtendimento.Value >= (decimal)distanciaDoLocalAtual;
                }
            }
            return null;
        }

        ///<summary>
        ///Verifica se o parceiro tem questionários pendentes para serem realizados na data do atendimento, ou na data atual quando atendimento é nulo.
        ///</summary>
        ///<param name="atendimento">Atendimento</param>
        ///<returns>Retorna true se houver questionários na data, caso contrário retorna false.</returns>
        public static bool ExistemQuestionariosPendentes(Atendimento atendimento, Parceiro parceiro)
        {
            // Lists the partner's questionnaires for the visit's start date, or today's date when
            // atendimento is null. Returns true when a pending one is tied to a service, or when
            // the partner has a default questionnaire link. The partner check does not depend on
            // the questionnaire, so any pending entry plus that link returns true.
            try
            {
                if (parceiro == null)
                    return false;

                string[] safras = null;

                if (atendimento != null && atendimento.listPlanoPlantio != null)
                {
                    // The safras of the visit's cultivation plans, as strings, narrow the
                    // questionnaire search. Without plans the filter is null.
                    safras = atendimento.listPlanoPlantio.Select(x => x.idSafra.ToString()).ToArray();
                }

                //Lista todos os questionários para aquele parceiro e data, independente de ter sido respondido anteriormente
                List<QuestionarioAplicado> listQuestionario = QuestionarioAplicadoRepository.Instance.findQuestionarios(parceiro.idParceiro, atendimento == null ? CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date : atendimento.dataInicio, safras);

                //Se algum desses questionários estiver pendente, vai verificar se ele está vinculado a algum serviço, caso positivo, quer dizer que a atividade foi realizada então o esse questionário não deve aparecer como pendente.
                foreach (QuestionarioAplicado q in listQuestionario.Where(s => s.pendente).ToList())
                {
                    // Verificar se ele esta vinculado ao serviço
                    bool existeVinculoAtendimento = QuestionarioAplicadoRepository.Instance.ExisteVinculoServicoAtendimento(q.idServico, parceiro.idParceiro);

                    bool existeQuestPadraoParceiro = QuestionarioAplicadoRepository.Instance.ExisteVinculoQuestionarioParceiro(parceiro.idParceiro);

                    if (existeVinculoAtendimento || existeQuestPadraoParceiro)
                        return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and reported as "none pending".
                DCUtils.MostraMensagem(ex.Message,DCMessagePosition.CENTER);
                return false;
            }
        }

        /// <summary>
        /// The simpler overload counts any pending questionnaire for the partner and date, with no
        /// service or default-link check.
        /// </summary>
        public static bool ExistemQuestionariosPendentes(DateTime? DataInicio, long IDParceiro)
        {
            List<QuestionarioAplicado> listQuestionario = QuestionarioAplicadoRepository.Instance.findQuestionarios(IDParceiro, DataInicio.HasValue ? DataInicio.Value : CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date);

            if (listQuestionario != null)
                return listQuestionario.Where(s => s.pendente).Count() > 0;

            return false;
        }
        
        /// <summary>
        /// When a pending control requires a milk analysis, the answer becomes
        /// PossuiAnalisePorParceiroParaoAnoAtual for the partner, even if other controls are
        /// pending. Otherwise it is whether any control is pending.
        /// </summary>
        public static bool ExistemControlesSanitariosPedentes(Parceiro parceiro)
        {
            if (parceiro == null)
                return false;

            List<ControleSanitarioRebanho> ListControlesSanitarios = ControleSanitarioRebanhoRepository.Instance.GetControleSanitarioRebanhoPorParceiro(parceiro.idParceiro);

            if (ListControlesSanitarios != null)
            {
                if(ListControlesSanitarios.Where(c => c.Pendente && c.RequerAnaliseLeite).Count() > 0)
                    return _analiseLeiteDAO.PossuiAnalisePorParceiroParaoAnoAtual(parceiro.idParceiro);

                else
                    return ListControlesSanitarios.Where(c => c.Pendente).Count() > 0;
            }
                

            return false;

        }

        /// <summary>
        /// Gera o vínculo do atendimento com a agenda. Isso ocorre quando o atendimento é selecionado para finalizar uma agenda.
        /// </summary>
        /// <param name="idAgenda">ID da Agenda</param>
        /// <param name="idAtendimento">ID do Atendimento</param>
        public static void GeraVinculoAtendimentoAgenda(long? idAgenda, long? idAtendimento)
        {
            // Null or zero ids do nothing. Otherwise the link is inserted only when absent, so
            // repeated saves do not duplicate it.
            if (idAgenda == null || idAgenda == 0 || idAtendimento == null || idAtendimento == 0)
                return;

            //Se não existe vínculo de agenda com atendimento realizado, cria o mesmo.
            if (!AgendaRepository.Instance.ExisteAgendaAtendimento(idAgenda, idAtendimento))
            {
                // The agenda status is updated on every call with valid ids, whether or not the
                // link already existed.
                AgendaRepository.Instance.insertAgendaAtendimento(idAgenda.Value, idAtendimento.Value);
            }

            //Após vincular o atendimento a agenda, ela é alterada para status "Realizada"
            AgendaRepository.Instance.updateStatusAgendaRealizada(idAgenda.Value);
        }

        /// <summary>
        /// Vincula o atendimento a uma Viagem, caso esta esteja em processamento.
        /// </summary>
        private static void VinculaAtendimentoViagem()
        {
            // A visit is linked to a trip only when its type exists and has vinculoViagem set.
            if (atendimento.idTipoAtendimento.HasValue)
            {
                var tipoAtendimento = tipoAtendimentoDAO.findTipoAtendimento().Where(c => c.idTipoAtendimento == atendimento.idTipoAtendimento).FirstOrDefault();

                if (tipoAtendimento != null && tipoAtendimento.vinculoViagem)
                {
                    //Se o id da viagem esta vazio vai verificar o id da viagem que tem de abaerta.
                    if (!atendimento.idViagem.HasValue)
                    {
                        // The result is compared with null and with zero count before use, since
                        // either may come back.
                        var viagens = viagemDAO.findViagens(null, false, 0, 10000);

                        if (viagens != null)
                        {
                            if (viagens.Count > 0)
                            {
                                // Only trips with an arrival date are kept.
                                var listViagemComCodigoDestino = viagens.Where(c => c.dataChegada.HasValue).ToList();
                                // Builds "now" by formatting DateTime.Now and parsing it back with
                                // the app's date format.
                                DateTime dataFim = Convert.ToDateTime(DateTime.Now.ToString(), MobileContext.Instance.getDateTimeFormat());

                                // Keeps trips arriving now or later. For example, a trip arriving
                                // tomorrow stays and one that arrived yesterday is dropped.
                                listViagemComCodigoDestino = listViagemComCodigoDestino.Where(c => c.dataChegada >= dataFim || c.dataChegada == null).ToList();

                                if (listViagemComCodigoDestino != null && listViagemComCodigoDestino.Count > 0)
                                {
                                    // The first remaining trip, in repository order, becomes the
                                    // visit's trip.
                                    atendimento.idViagem = listViagemComCodigoDestino.Select(s => s.idViagem).FirstOrDefault();
                                }
                            }
                        }
                    }
                    else
                    {
                        //Se alterou a data do atendimento vai verificar se tem viagem aberta e vincular ela ao atendimento.
                        atendimento.idViagem = viagemDAO.FindViagemAberta(atendimento.dataInicio, atendimento.horaInicio);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, with msgRetorno filled, when records of the destino kind still point at
        /// idRegistro, so the origem record cannot be removed. The message joins translated
        /// descriptions with translation keys. Missing lists are loaded into the shared atendimento
        /// as a side effect.
        /// </summary>
        public static bool ValidaPendencias(DCEnums.Atendimento origem, DCEnums.Atendimento destino, long idRegistro, out string msgRetorno)
        {
            // The origem's description comes from its Descricao attribute and is used only to
            // build the message.
            var descOri = KeyValueAttribute.GetFirst("Descricao", origem).GetValue<string>();
            msgRetorno = string.Empty;
            switch (destino)
            {
                case DCEnums.Atendimento.Plantio:
                    // The partner's plantios are loaded when absent, and a plantio blocks removal
                    // when its idPlanoCultivo equals idRegistro.
                    if (atendimento.listPlantio == null)
                        atendimento.listPlantio = PlantioColheitaRepository.Instance.findPlantioDoParceiro(atendimento.idParceiro);

                    if (atendimento.listPlantio.Where(c => c.idPlanoCultivo == idRegistro).ToList().Count > 0)
                    {
                        msgRetorno = descOri + " TRDZ_MSG_Mensagem_PossuiVinculos " + KeyValueAttribute.GetFirst("Descricao", destino).GetValue<string>() + " TRDZ_MSG_Mensagem_ENaoPodeSerRemovido";
                    }
                    break;
                case DCEnums.Atendimento.Vistoria:
                    if (atendimento.listVistoria == null)
                        atendimento.listVistoria = VistoriaRepository.Instance.findVistorias(atendimento.idParceiro, atendimento.idAtendimento);

                    // Inspections and recommendations refer to the plan through idTalhao.
                    if (atendimento.listVistoria.Where(c => c.idTalhao == idRegistro).ToList().Count > 0)
                    {
                        msgRetorno = descOri + " TRDZ_MSG_Mensagem_PossuiVinculos " + KeyValueAttribute.GetFirst("Descricao", destino).GetValue<string>() + " TRDZ_MSG_Mensagem_ENaoPodeSerRemovido";
                    }
                    break;
                case DCEnums.Atendimento.Recomendacao:
                    if (atendimento.listRecomendacoes == null)
                        atendimento.listRecomendacoes = RecomendacaoRepository.Instance.findRecomendacoes(atendimento.idParceiro);

                    if (atendimento.listRecomendacoes.Where(c => c.idTalhao == idRegistro).ToList().Count > 0)
                    {
                        msgRetorno = descOri + " TRDZ_MSG_Mensagem_PossuiVinculos " + KeyValueAttribute.GetFirst("Descricao", destino).GetValue<string>() + " TRDZ_MSG_Mensagem_ENaoPodeSerRemovido";
                    }
                    break;
                case DCEnums.Atendimento.Colheita:
                    if (atendimento.listColheita == null)
                        atendimento.listColheita = PlantioColheitaRepository.Instance.findColheitaDoParceiro(atendimento.idParceiro);

                    if (atendimento.listColheita.Where(c => c.idPlanoCultivo == idRegistro).ToList().Count > 0)
                    {
                        msgRetorno = descOri + " TRDZ_MSG_Mensagem_PossuiVinculos " + KeyValueAttribute.GetFirst("Descricao", destino).GetValue<string>() + " TRDZ_MSG_Mensagem_ENaoPodeSerRemovido";
                    }

                    break;
                case DCEnums.Atendimento.InsumoAplicado:
                    if (atendimento.listInsumoAplicado == null)
                        atendimento.listInsumoAplicado = InsumoAplicadoRepository.Instance.findInsumosAplicadosAtendimentoProdutor(atendimento.idAtendimento, atendimento.idParceiro);

                    if (atendimento.listInsumoAplicado.Where(c => c.idtalhao == idRegistro).ToList().Count > 0)
                    {
                        msgRetorno = descOri + " TRDZ_MSG_Mensagem_PossuiVinculos " + KeyValueAttribute.GetFirst("Descricao", destino).GetValue<string>() + " TRDZ_MSG_Mensagem_ENaoPodeSerRemovido";
                    }
                    break;
                case DCEnums.Atendimento.Questionario:
                    // For questionnaires the repository decides whether the plan has an
                    // occurrence, with no in-memory list involved.
                    if (PlanoPlantioRepository.Instance.findIsPlanoPlantioOcorrencia(idRegistro))
                    {
                        msgRetorno = descOri + " TRDZ_MSG_Mensagem_PossuiVinculos " + KeyValueAttribute.GetFirst("Descricao", DCEnums.Atendimento.Questionario).GetValue<string>() + " TRDZ_MSG_Mensagem_ENaoPodeSerRemovido";
                    }
                    break;
                case DCEnums.Atendimento.Plan_Plantio:
                    QuestionarioAplicado questionario = null;
                    // The plan must be found, because its idSafra is read without a null test.
                    PlanoPlantio planoPlantio = RegraPlanoCultivo.FindPlanoPlantio(atendimento.idParceiro, idRegistro, null, true).Item1;

                    // In memory, a questionnaire on the plan's safra counts when it is answered or
                    // deleted. Only when none is found is the database searched for an answered
                    // one.
                    if (atendimento.listQuestionario != null && atendimento.listQuestionario.Count > 0)
                        questionario = atendimento.listQuestionario.FirstOrDefault(x => (!x.pendente || x.excluido) && x.idSafra == planoPlantio.idSafra);

                    if (questionario == null)
                        questionario = QuestionarioAplicadoRepository.Instance.findQuestionarios(atendimento.idParceiro, atendimento.dataInicio, new string[] { planoPlantio.idSafra.ToString() }, atendimento.idAtendimento).FirstOrDefault(x => !x.pendente && x.idSafra == planoPlantio.idSafra);

                    // Only an answered questionnaire blocks removal.
                    if (questionario != null && !questionario.pendente)
                    {
                        msgRetorno = descOri + " TRDZ_MSG_Mensagem_PossuiVinculos " + KeyValueAttribute.GetFirst("Descricao", destino).GetValue<string>() + " TRDZ_MSG_Mensagem_ENaoPodeSerRemovido";
                    }
                    break;
            }

            // Any non-empty message means a link was found.
            if (!string.IsNullOrEmpty(msgRetorno))
            {
                return false;
            }
            else
                return true;

        }

        /// <summary>
        /// Verifica se o atendimento pode ser criado com data retroativa, levando em conta que é realizado tanto o seu insert quanto update.
        /// O controle é realizado a pertir da configuração ATENDIMENTO_QUANTDIASRETROREALIZARATENDIMENTO.
        /// </summary>
        /// <param name="dataInicio">Data inicio recebida na tela.</param>
        /// <returns></returns>
        public static bool PermiteRealizarAtendimentoRetroativo(DateTime? dataInicio, out int? numeroDiasRetroativos)
        {
            // Without the configuration, or with an empty value, the out parameter is null and any
            // date is allowed.
            var configRetroDiasCriarAtendimento = configuracaoDAO.GetConfiguracao(DCConfiguracao.ATENDIMENTO_QUANTDIASRETROREALIZARATENDIMENTO, null);
            numeroDiasRetroativos = configRetroDiasCriarAtendimento == null || string.IsNullOrEmpty(configRetroDiasCriarAtendimento.valor) ? (int?)null : Convert.ToInt32(configRetroDiasCriarAtendimento.valor);

            if (numeroDiasRetroativos.HasValue && dataInicio != null)
            {
                // Compares today's date with the start. With a limit of 5, a start five days back
                // gives 5, which is allowed, while six days back gives 6 and is refused.
                if ((CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date - dataInicio.Value).TotalDays > numeroDiasRetroativos)
                {
                    // The configured day count is passed into the message.
                    DCUtils.MostraMensagem(string.Empty, "TRDZ_MSG_Atendimento_Mensagem_AtendimentoLancadoDataRetroativa", DCMessagePosition.CENTER, numeroDiasRetroativos);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Verifica se o atendimento é restropativo em edição. A verificação é realizado a pertir da configuração ATENDIMENTO_DIASRETROATIVOSEDITAR.
        /// </summary>
        /// <param name="atendimento">Status do atendimento.</param>
        /// <returns></returns>
        public static bool PermiteEditarAtendimentoRetroativo(Atendimento atendimento)
        {
            // New or missing records are always editable.
            if (atendimento == null || atendimento.novo)
                return true;

            // Planned activities opened for viewing are refused without a message.
            if (atendimento != null && !atendimento.novo
                && atendimento.PlanejamentoAtividade && atendimento.PlanejamentoVisualizar)
                return false;

            var configRetoEditAtendimento = configuracaoDAO.GetConfiguracao(DCConfiguracao.ATENDIMENTO_DIASRETROATIVOSEDITAR, null);
            int? numeroRetroativosPermitidosParaEdicao = configRetoEditAtendimento == null || string.IsNullOrEmpty(configRetoEditAtendimento.valor) ? (int?)null : Convert.ToInt32(configRetoEditAtendimento.valor);
            // Edits are measured against the end of the last sync, not against today.
            var ultimaDataSincronizacaoServidor = DCLogStateRepository.Instance.findDataHoraFimUltimaSincronizacao();

            // The last sync must exist when the limit is positive, because .Value is read then;
            // with a limit of 0 it is never read. Days are last sync minus the start date: a sync
            // at 14:00 four days after a start gives about 4.58, which exceeds a limit of 3 and
            // refuses the edit.
            if (numeroRetroativosPermitidosParaEdicao.GetValueOrDefault(0) > 0 &&
                    -(atendimento.dataInicio.Date - ultimaDataSincronizacaoServidor.Value).TotalDays > numeroRetroativosPermitidosParaEdicao)
            {
                DCUtils.MostraMensagem(string.Empty, "TRDZ_MSG_Atendimento_Mensagem_AtendimentoEditadoDataRetroativa", DCMessagePosition.CENTER, numeroRetroativosPermitidosParaEdicao);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Verifica se existem atividades para serem incluídas.
        /// </summary>
        /// <returns></returns>
        /// 

        /// Atenção: aqui está implementada a validação se existe plano de safra, atenção que os parametros foram alterados para ser possível concluir o atendimento sem plano de safra.
        public static bool VerificaSeExistemAtividadesAoSairDoAtendimentoProdutor(bool onBackPressed = false)
        {
            // Returns true at the first kind of activity found, loading each missing list into the
            // shared atendimento as it goes. Normally only records that are not deleted and belong
            // to this visit count. With onBackPressed, records carrying this visit's id count even
            // when flagged excluido.
            if (atendimento.listServicoAtendimento == null)
                atendimento.listServicoAtendimento = servicoAtendimentoDAO.findServicoAtendimento(atendimento.idAtendimento, true);

            // On back press, any service that has an idAtendimento counts.
            if (atendimento.listServicoAtendimento?.Count(x => !onBackPressed ? !x.excluido : x.idAtendimento.HasValue) > 0)
                return true;

            if (atendimento.listPlanoDeInsumo == null)
                atendimento.listPlanoDeInsumo = PlanoDeInsumoRepository.Instance.findPlanoDeInsumoDoParceiro(-1, atendimento.idParceiro);

            if (atendimento.listPlanoDeInsumo?.Count(x => !onBackPressed ? !x.excluido && (x.idAtendimento.GetValueOrDefault(-1) == atendimento.idAtendimento) : x.idAtendimento.HasValue && x.idAtendimento.Value == atendimento.idAtendimento) > 0)
                return true;

            if (atendimento.listPlantio == null)
                atendimento.listPlantio = PlantioColheitaRepository.Instance.findPlantioDoParceiro(atendimento.idParceiro);

            if (atendimento.listPlantio?.Count(x => !onBackPressed ? !x.excluido && x.idAtendimento.GetValueOrDefault(-1) == atendimento.idAtendimento : x.idAtendimento == atendimento.idAtendimento) > 0)
                return true;

            string horaInicio = atendimento.horaInicio;

            // The date part is the first ten characters of the date's text form, with the start
            // time appended when present.
            DateTime dataHoraAtendimento = DateTime.Parse(atendimento.dataInicio.ToString().Substring(0, 10) + (!string.IsNullOrEmpty(horaInicio) ? " " + horaInicio : ""));
            var ocorrenciaIdentificada = OcorrenciaIdentificadaRepository.Instance.findOcorrenciasSafraVigentePorProdutor(atendimento.idParceiro, dataHoraAtendimento, atendimento.idAtendimento);
            // Occurrences are read from the repository each time, with no flag filter.
            if (ocorrenciaIdentificada.Count() > 0)
                return true;

            if (atendimento.listVistoria == null)
                atendimento.listVistoria = VistoriaRepository.Instance.findVistorias(atendimento.idParceiro, atendimento.idAtendimento);

            if (atendimento.listVistoria?.Count(x => !onBackPressed ? !x.excluido && x.idAtendimento.GetValueOrDefault(-1) == atendimento.idAtendimento : x.idAtendimento == atendimento.idAtendimento) > 0)
                return true;

            if (atendimento.listQuestionario == null)
                atendimento.listQuestionario = QuestionarioAplicadoRepository.Instance.findQuestionarios(atendimento.idParceiro, atendimento.dataInicio).ToList();

            if (atendimento.listQuestionario?.Count(x => !onBackPressed ? !x.excluido && x.idAtendimento.GetValueOrDefault(-1) == atendimento.idAtendimento : x.idAtendimento == atendimento.idAtendimento) > 0)
                return true;

            if (atendimento.listVistoriaRebanhoLeiteiro == null)
                atendimento.listVistoriaRebanhoLeiteiro = VistoriaRebanhoLeiteiroRepository.Instance.GetPorIDAtendimento(atendimento.idAtendimento);

            if (atendimento.listVistoriaRebanhoLeiteiro?.Count(x => !onBackPressed ? x.IDAtendimento == atendimento.idAtendimento : x.IDAtendimento == atendimento.idAtendimento) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Verifica se existem atividades para serem incluídas.
        /// </summary>
        /// <returns></returns>
        public static bool ExisteAtividades(bool onBackPressed = false)
        {
            // Broader than VerificaSeExistemAtividadesAoSairDoAtendimentoProdutor: it also counts
            // partner input plans, cultivation plans, applied inputs, orders, sales orders and
            // pré-plantio entries. Each missing list is loaded into the shared atendimento before
            // its check.
            if (atendimento.listServicoAtendimento == null)
                atendimento.listServicoAtendimento = servicoAtendimentoDAO.findServicoAtendimento(atendimento.idAtendimento, true);

            if (atendimento.listServicoAtendimento?.Count(x => !onBackPressed ? !x.excluido : x.idAtendimento.HasValue) > 0)
                return true;

            if (atendimento.listPlanoDeInsumo == null)
                atendimento.listPlanoDeInsumo = PlanoDeInsumoRepository.Instance.findPlanoDeInsumoDoParceiro(-1, atendimento.idParceiro);

            if (atendimento.listPlanoDeInsumo?.Count(x => !onBackPressed ? !x.excluido && (x.idAtendimento.GetValueOrDefault(-1) == atendimento.idAtendimento) : x.idAtendimento.HasValue && x.idAtendimento.Value == atendimento.idAtendimento) > 0)
                return true;

            if (atendimento.listPlanoDeInsumoParceiro == null)
                atendimento.listPlanoDeInsumoParceiro = PlanoDeInsumoParceiroRepository.Instance.getPlanosDeInsumosPorParceiroEData(atendimento.idParceiro, null, null);

            if (atendimento.listPlanoDeInsumoParceiro?.Count(x => x.IDAtendimento == atendimento.idAtendimento && !x.excluido) > 0)
                return true;

            // Cultivation plans are loaded for the whole partner, so any plan the partner has
            // counts, whatever visit created it.
            if (atendimento.listPlanoPlantio == null)
                atendimento.listPlanoPlantio = PlanoPlantioRepository.Instance.findPlanoPlantio(atendimento.idParceiro);

            if (onBackPressed)
            {
                if (atendimento.listPlanoPlantio?.Count > 0)
                    return true;
            }
            else
            {
                if (atendimento.listPlanoPlantio?.Count(x => !x.excluido) > 0)
                    return true;
            }

            if (atendimento.listQuestionario == null)
                atendimento.listQuestionario = QuestionarioAplicadoRepository.Instance.findQuestionarios(atendimento.idParceiro, atendimento.dataInicio).ToList();

            // Normally a questionnaire counts when it is stored, not deleted and linked to this
            // visit. On back press, any new questionnaire with a visit id counts.
            if (atendimento.listQuestionario?.Count(x => !onBackPressed ? (!x.excluido && x.idQuestionarioAplicado != null && x.idAtendimento == atendimento.idAtendimento) : (x.idAtendimento != null && x.novo)) > 0)
                return true;

            if (atendimento.listPlantio == null)
                atendimento.listPlantio = PlantioColheitaRepository.Instance.findPlantioDoParceiro(atendimento.idParceiro);

            if (atendimento.listPlantio?.Count(x => !onBackPressed ? !x.excluido && x.idAtendimento.GetValueOrDefault(-1) == atendimento.idAtendimento : x.idAtendimento == atendimento.idAtendimento) > 0)
                return true;

            if (atendimento.listColheita == null)
                atendimento.listColheita = PlantioColheitaRepository.Instance.findColheitaDoParceiro(atendimento.idParceiro);

            if (atendimento.listColheita?.Count(x => !onBackPressed ? !x.excluido && x.idAtendimento.GetValueOrDefault(-1) == atendimento.idAtendimento : x.idAtendimento == atendimento.idAtendimento) > 0)
                return true;

            if (atendimento.listRecomendacoes == null)
                atendimento.listRecomendacoes = RecomendacaoRepository.Instance.findRecomendacoes(atendimento.idParceiro);

            if (atendimento.listRecomendacoes?.Count(x => !onBackPressed ? !x.excluido && x.idAtendimento.GetValueOrDefault(-1) == atendimento.idAtendimento : x.idAtendimento == atendimento.idAtendimento) > 0)
                return true;

            if (atendimento.listVistoria == null)
                atendimento.listVistoria = VistoriaRepository.Instance.findVistorias(atendimento.idParceiro, atendimento.idAtendimento);

            // On back press, any loaded inspection counts, deleted or not.
            if (onBackPressed)
            {
                if (atendimento.listVistoria?.Count > 0)
                    return true;
            }
            else
            {
                if (atendimento.listVistoria?.Count(x => !x.excluido) > 0)
                    return true;
            }

            if (atendimento.listInsumoAplicado == null)
                atendimento.listInsumoAplicado = InsumoAplicadoRepository.Instance.findInsumosAplicadosAtendimentoProdutor(atendimento.idAtendimento, atendimento.idParceiro);

            if (onBackPressed)
            {
                if (atendimento.listInsumoAplicado?.Count > 0)
                    return true;
            }
            else
            {
                if (atendimento.listInsumoAplicado?.Count(x => !x.excluido) > 0)
                    return true;
            }

            // The date is formatted with ToShortDateString in the current culture and the start
            // time is appended.
            String base10 = atendimento.dataInicio.ToShortDateString();
            string horaInicio = atendimento.horaInicio;
            DateTime dataHoraAtendimento;

            try
            {
                dataHoraAtendimento = DateTime.Parse(base10 + (!string.IsNullOrEmpty(horaInicio) ? " " + horaInicio : ""));
            }
            catch
            {
                // When that text cannot be parsed, the current moment is used instead, so the
                // occurrence check below still runs.
                dataHoraAtendimento = Convert.ToDateTime(DateTime.Now.ToString(), MobileContext.Instance.getDateTimeFormat());
            }

            var ocorrenciaIdentificada = OcorrenciaIdentificadaRepository.Instance.findOcorrenciasSafraVigentePorProdutor(atendimento.idParceiro, dataHoraAtendimento, atendimento.idAtendimento);
            if (ocorrenciaIdentificada.Count() > 0)
                return true;

            // Orders and sales orders are checked only in the repository, never in memory.
            if (PedidoRepository.Instance.findPedidoByAtendimento(atendimento.idAtendimento).Count > 0)
                return true;
            if (PedidoVendaRepository.Instance.ExistePedidoVendaPorAtendimento(atendimento.idAtendimento))
                return true;

            if (atendimento.listVistoriaRebanhoLeiteiro == null)
                atendimento.listVistoriaRebanhoLeiteiro = VistoriaRebanhoLeiteiroRepository.Instance.GetPorIDAtendimento(atendimento.idAtendimento);
            
            if (atendimento.listVistoriaRebanhoLeiteiro?.Count() > 0)
                return true;

            // Pré-plantio entries count only when already in memory. They are never loaded here.
            if (atendimento.listPrePlantio?.Count() > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Verifica se o atendimento pode ser excluído.
        /// </summary>
        /// <returns></returns>
        public static Tuple<bool, string> ValidaExclusao()
        {
            // A trip-linked visit cannot be deleted. The message is a translation key.
            if (atendimento.idViagem.HasValue)
                return new Tuple<bool, string>(false, "TRDZ_MSG_Atendimento_Mensagem_PossuiVinculos");

            // Pending dependents are saved before the link check, and the result of that save is
            // not used.
            SalvarOuAtualizarDependentes();
            //Verificar se esse atendimento foi criado a partir de uma atividade
            string atividade;
            // The out parameter receives the linked activities' text, which is placed between two
            // translation keys in the message.
            if (atendimentoDAO.findIsAtendimentoTecnico(atendimento.idAtendimento, out atividade))
                return new Tuple<bool, string>(false, "TRDZ_MSG_Mensagem_AtendimentoPossuiVinculoComAsSeguintesAtividades " + atividade + " TRDZ_MSG_Mensagem_ENaoPodeSerRemovido");

            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Exclui definitivamente o atendimento
        /// </summary>
        /// <returns>Retorna true quando o atendimento é excluído corretamente.</returns>        
        public static bool Excluir()
        {
            try
            {
                // Deletes the shared atendimento by its id and returns false when the repository
                // reports failure.
                if (!atendimentoDAO.Excluir(atendimento.idAtendimento))
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// A null id is treated as nothing to delete and returns true.
        /// </summary>
        public static bool Excluir(long? idAtendimento)
        {
            if (idAtendimento != null)
                if (!atendimentoDAO.Excluir(idAtendimento.Value))
                    return false;

            return true;
        }

        public static bool AdicionarOneServicoAgenda(ServicoAtendimento servico)
        {
            try
            {
                // Passes true and false to RegraServicoAtendimento.SalvarOuAtualizar and returns
                // only its success flag.
                return RegraServicoAtendimento.SalvarOuAtualizar(servico, true, false).Item1; 
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
