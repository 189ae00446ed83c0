/*
 * Mapped record of a sanitary control applied on a property during an attendance. Its products
 * live in ItemContSanRebanho rows that point back through IDControleSanitarioRebanho. The
 * constructor sets both keys to -1, and ToString joins the control and property descriptions.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.controlesanitario
{
    public class ControleSanitarioRebanho
    {
        [PrimaryKey, Column("IDCONTROLESANITARIOREBANHO")]
        public long IDControleSanitarioRebanho { get; set; }
        [Column("IDCONTROLESANITARIO")]
        public long IDControleSanitario { get; set; }
        [Column("CONTROLESANITARIO_DESCRICAO")]
        public string ControleSanitario_Descricao { get; set; }
        [Column("OBRIGATORIO")]
        public bool Obrigatorio { get; set; }
        /// <summary>
        /// The column name is the attribute text, so it stays REQUERANALIZELEITE even though the
        /// property is spelled differently.
        /// </summary>
        [Column("REQUERANALIZELEITE")]
        public bool RequerAnaliseLeite { get; set; }
        [Column("IDCONTROLESANITARIOFILIAL")]
        public long? IDControleSanitarioFilial { get; set; }
        [Column("IDCONTROLESANITARIOVI")]
        public long? IDControleSanitarioVI { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("PROPRIEDADE_DESCRICAO")]
        public string Propriedade_Descricao { get; set; }
        [Column("IDATENDIMENTO")]
        public long IDAtendimento { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("DATAAPLICACAO")]
        public DateTime? DataAplicacao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("PENDENTE")]
        public bool Pendente { get; set; }

        /// <summary>
        /// Sets both ids to -1 so an unsaved record differs from one with key 0.
        /// IDVinculoImobiliario is already null by default and is set to null again here.
        /// </summary>
        public ControleSanitarioRebanho()
        {
            IDControleSanitarioRebanho = -1;
            IDControleSanitario = -1;
            IDVinculoImobiliario = null;
        }
        public override string ToString()
        {
            // A null description concatenates as empty text; for example, control "A" with no
            // property gives "A em ".
            return ControleSanitario_Descricao + " em " + Propriedade_Descricao;
        }
    }
}
