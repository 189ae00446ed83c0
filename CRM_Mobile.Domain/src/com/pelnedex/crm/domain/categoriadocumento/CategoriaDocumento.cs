/*
 * Maps a document category with a description, a decimal active value, a document type and an ERP
 * key, plus new/deleted/changed flags. No primary key is declared, and the description is its
 * display text.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.categoriadocumento
{
    public class CategoriaDocumento
    {
        [Column("IDCATEGORIADOCUMENTOS")]
        public long IDCategoriaDocumentos { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("ATIVO")]
        public decimal Ativo { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        [Column("TIPODEDOCUMENTO")]
        public String TipoDeDocumento { get; set; } = String.Empty;

        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }

        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
