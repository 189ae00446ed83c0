/*
 * Maps one stored image or document of a partner, keyed by IDPARCEIROIMAGEM, with its bytes, name,
 * category, validity and dates.
 */
using System;

using SQLite;

namespace com.pelnedex.crm.domain.parceiroimagem
{
    public class ParceiroImagem
    {
        [PrimaryKey]
        [Column("IDPARCEIROIMAGEM")]
        public long idParceiroImagem { get; set; }

        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }

        [Column("IMAGEM")]
        public byte[] imagem { get; set; }

        [Column("IMAGEMNOME")]
        public string imagemNome { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        /// <summary>
        /// Non-nullable, so an instance never set reads DateTime.MinValue; DataModificacao and
        /// Validade stay null instead.
        /// </summary>
        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }

        [Column("DATAMODIFICACAO")]
        public DateTime? DataModificacao { get; set; }

        [Column("IDCATEGORIADOCUMENTOS")]
        public long? IDCategoriaDocumentos { get; set; }

        [Column("CATEGORIADOCUMENTOS")]
        public string CategoriaDocumentos { get; set; }

        [Column("VALIDADE")]
        public DateTime? Validade { get; set; }

        /// <summary>
        /// imagemReferencia and the three flags below have no Column attribute; the flags default
        /// to false.
        /// </summary>
        public string imagemReferencia { get; set; }
        public bool alterado { get; set; }
        public bool excluido { get; set; }
        public bool novo { get; set; }
    }
}
