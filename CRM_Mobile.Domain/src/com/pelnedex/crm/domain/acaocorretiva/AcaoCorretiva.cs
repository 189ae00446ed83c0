/*
 * Maps a corrective action row for the SQLite ORM. Each Column attribute ties a property to a
 * column, and idAcaoCorretiva is the primary key. Besides its identifiers and nullable foreign
 * keys, it stores names (previous action, user, partner) next to their ids. It also holds a list
 * of schedule services and three boolean flags for new, changed and deleted state.
 */
using System;
using SQLite;
using com.pelnedex.crm.domain.servicoagenda;
using System.Collections.Generic;

namespace com.pelnedex.crm.domain.acaocorretiva
{
    public class AcaoCorretiva
    {
        [PrimaryKey]
        [Column("IDACAOCORRETIVA")]
        public long idAcaoCorretiva { get; set; }

        [Column("CODIGO")]
        public long codigo { get; set; }

        [Column("IDITEMQUESTIONARIOAPLICADO")]
        public long? idItemQuestionarioAplicado { get; set; }

        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }

        [Column("IDACAOCORRETIVAANTERIOR")]
        public long? idAcaoCorretivaAnterior { get; set; }

        [Column("NOMEACAOCORRETIVAANTERIOR")]
        public string nomeAcaoCorretivaAnterior { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("STATUS")]
        public string status { get; set; }

        [Column("RESPONSAVEL")]
        public string responsavel { get; set; }

        [Column("CONCLUIDA")]
        public Decimal? concluida { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }

        [Column("DATAPREVISTACONCLUSAO")]
        public DateTime? dataPrevistaConclusao { get; set; }

        [Column("IDUSUARIO")]
        public long? idUsuario { get; set; }

        [Column("NOMEUSUARIO")]
        public string nomeUsuario { get; set; }

        [Column("IDPARCEIRO")]
        public long? idParceiro { get; set; }

        [Column("NOMEPARCEIRO")]
        public string nomeParceiro { get; set; }

        /// <summary>
        /// Has no Column attribute, so the ORM names its column after the property; the same holds
        /// for idLocal, local and the three flags below.
        /// </summary>
        public long? acaocorretivaanteriorcodigo { get; set; }

        public long? idLocal { get; set; }

        public string local { get; set; }

        [Column("IDAGENDA")]
        public long? idAgenda { get; set; }

        public List<AgendaServico> ListaAgendaServico { get; set; }

        /// <summary>
        /// The display text is the description alone, so a null descricao yields null.
        /// </summary>
        public override string ToString()
        {
            return descricao;
        }

        public bool alterado { get; set; }
        public bool novo { get; set; }
        public bool excluido { get; set; }
    }
}
