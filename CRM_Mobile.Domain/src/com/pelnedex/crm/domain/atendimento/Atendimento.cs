/*
 * Holds one service visit as a SQLite row keyed by IDATENDIMENTO, together with in-memory lists of
 * the records gathered during the visit, such as services, input plans, planting, harvest,
 * inspections and questionnaires. A new instance starts with id -1, novo true and the day taken
 * from the shared Contexto clock. The duracao property derives elapsed hours and minutes from the
 * start and end dates plus the separate time-of-day strings, and ToString returns descricao.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SQLite;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.domain.vistoria;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.atendimento;
using com.pelnedex.crm.domain.colheita;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.insumoaplicado;
using com.pelnedex.crm.domain.questionarioaplicado;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.preplantio;

namespace com.pelnedex.crm.domain.atendimento
{
    public class Atendimento
    {
        /// <summary>
        /// This primary key starts at -1 on objects built in code.
        /// </summary>
        [PrimaryKey, Column("IDATENDIMENTO")]
        public long idAtendimento { get; set; } = -1;
        [Column("IDVIAGEM")]
        public long? idViagem { get; set; }
        [Column("IDAGENDA")]
        public long? idAgenda { get; set; }
        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }
        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }
        [Column("DATAINICIO")]
        public DateTime dataInicio { get; set; } = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date;
        [Column("DATAFIM")]
        public DateTime? dataFim { get; set; }
        [Column("HORAFIM")]
        public string horaFim { get; set; }
        [Column("PARCEIRO_NOME")]
        public string parceiro_nome { get; set; }
        [Column("HORAINICIO")]
        public string horaInicio { get; set; }
        [Column("PARCEIRO_BLOQUEIO")]
        public string parceiro_bloqueio { get; set; }
        [Column("PARCEIRO_BLOQUEADO")]
        public bool parceiro_bloqueado { get; set; }
        [Column("CONTATO")]
        public string contato { get; set; }
        [Column("IDTIPODEATENDIMENTO")]
        public long? idTipoAtendimento { get; set; }
        [Column("TIPODEATENDIMENTO_DESCRICAO")]
        public string tipo_atendimento_descricao { get; set; }
        [Column("LATITUDE")]
        public string latitude { get; set; }
        [Column("LONGITUDE")]
        public string longitude { get; set; }
        [Column("ALTITUDE")]
        public string altitude { get; set; }
        [Column("STATUSGPS")]
        public string statusgps { get; set; }
        [Column("IDLOCAL")]
        public long? idLocal { get; set; }
        [Column("ENDERECO")]
        public string endereco { get; set; }
        [Column("IDFILIAL")]
        public long? idFilial { get; set; }
        //Não esta na base de dados do tablet
        public string descricao { get; set; }
        [Column("LOCAL_DESCRICAO")]
        public string LocalDescricao { get; set; }

        [Column("IDLEAD")]
        public long? IDLead { get; set; }
        [Column("IDGRUPODECOMPRA")]
        public long? IDGrupoDeCompra { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        /// <summary>
        /// Defaults to true, so a visit built in code counts as new until something clears the
        /// flag.
        /// </summary>
        public bool novo { get; set; } = true;

        public List<ServicoAtendimento> listServicoAtendimento  { get; set; }
        public List<ServicoAtendimento> listServicoAtendimentoSalvos { get; set; }
        public List<PlanoDeInsumo> listPlanoDeInsumo { get; set; }
        public List<PlanoDeInsumoParceiro> listPlanoDeInsumoParceiro { get; set; }
        public List<PlanoPlantio> listPlanoPlantio { get; set; }
        public List<Plantio> listPlantio { get; set; }
        public List<Colheita> listColheita { get; set; }
        public List<Recomendacao> listRecomendacaoApresentacao { get; set; }
        public List<Recomendacao> listRecomendacoes { get; set; }
        public List<Vistoria> listVistoria { get; set; }
        /// <summary>
        /// This is a public field, not a property, and the SQLite mapping reads only properties, so
        /// this list and listPrePlantio are never columns.
        /// </summary>
        public List<InsumoAplicado> listInsumoAplicado;
        public List<QuestionarioAplicado> listQuestionario { get; set; }
        public List<com.pelnedex.crm.domain.controlesanitario.ControleSanitarioRebanho> listControleSanitario { get; set; }
        public List<com.pelnedex.crm.domain.rebanholeiteiro.VistoriaRebanhoLeiteiro> listVistoriaRebanhoLeiteiro { get; set; }
        public List<PrePlantio> listPrePlantio;
        public string Atividades { get; set; }
        public VisitasObrigatorias VisitasObrigatorias { get; set; }
        /// <summary>
        /// Stored as a SQLite blob, and a null array leaves the column null.
        /// </summary>
        [Column("ASSINATURA")]
        public byte[] assinatura { get; set; }
        public bool requerServicoAtendimento { get; set; }

        public bool intercooperadoParceiro { get; set; }
        public bool torlelioParceiro { get; set; }
        public bool alterado { get; set; } = false;
        public bool check { get; set; } = false;
        /// <summary>
        /// These two flags are plain fields like listInsumoAplicado, so they are not mapped either
        /// and live only in memory.
        /// </summary>
        public bool PlanejamentoAtividade = false;
        public bool PlanejamentoVisualizar = false;
        public bool originouDeViagem { get; set; } = false;
        public bool jaSalvouViagem { get; set; } = false;
        /// <summary>
        /// Each date is written as yyyy-MM-dd, joined with its time string and parsed, and the
        /// difference is formatted as hh:mm. For example, the same start and end day with
        /// horaInicio 08:30 and horaFim 10:15 gives 01:45. The hh part is only the hours component,
        /// so a span of 1 day 2 hours shows 02:00. With no end date or an empty time string the
        /// result is empty, and a time string that cannot be parsed makes DateTime.Parse throw
        /// FormatException.
        /// </summary>
        public string duracao
        {
            get
            {
                if (dataFim.HasValue && !string.IsNullOrEmpty(horaInicio) && !string.IsNullOrEmpty(horaFim))
                {
                    // Joins the yyyy-MM-dd date with the time text before parsing with the invariant
                    // culture, so the device culture does not change the day and month order.
                    DateTime dataInicio = DateTime.Parse(this.dataInicio.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + horaInicio, CultureInfo.InvariantCulture);
                    DateTime dataFim = DateTime.Parse(this.dataFim.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + horaFim, CultureInfo.InvariantCulture);
                    TimeSpan diferenca = dataFim - dataInicio;
                    return (diferenca).ToString(@"hh\:mm");
                }
                else
                    return "";

            }
        }
        public bool excluido { get; set; } = false;

        /// <summary>
        /// Returns descricao as it is, so a visit whose descricao was never set yields null here.
        /// </summary>
        public override string ToString()
        {
            return descricao;
        }
    }
}
