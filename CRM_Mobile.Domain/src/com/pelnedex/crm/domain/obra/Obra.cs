/*
 * Maps a work-site row to sqlite-net columns. Partner and work-type ids sit beside their names
 * stored as text, and coordinates are kept as strings.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.obra
{
    public class Obra
    {
        /// <summary>
        /// A new instance holds -1 here until a value is assigned or loaded from IDOBRA.
        /// </summary>
        [Column("IDOBRA")]
        public long idObra { get; set; }= -1;
        [Column("DESCRICAO")]
        public String descricao { get; set; }
        [Column("DATAINICIO")]
        public DateTime dataInicio { get; set; }
        [Column("DATATERMINO")]
        public DateTime? dataTermino { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime dataAlteracao { get; set; }
        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }
        [Column("IDTIPODEOBRA")]
        public long idTipoDeObra { get; set; }
        [Column("VALORCONTRATO")]
        public decimal? valorContrato { get; set; }
        [Column("LATITUDE")]
        public string latitude { get; set; }
        [Column("LONGITUDE")]
        public string longitude { get; set; }
        [Column("TIPODEOBRA")]
        public string tipoDeObra { get; set; }
        [Column("PARCEIRO")]
        public string parceiro { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        /// <summary>
        /// Has no Column attribute, so sqlite-net matches it by the property name itself.
        /// </summary>
        public string NomeUsuario { get; set; }    
    }
}
