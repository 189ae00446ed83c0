using System;
using SQLite;

namespace com.pelnedex.crm.domain.maquinaimagem
{
    /// <summary>
    /// Picture of a machine.
    /// </summary>
    public class MaquinaImagem
    {
        [PrimaryKey, Column("IDMAQUINAIMAGEM")]
        public long idMaquinaImagem { get; set; }

        [Column("IDMAQUINA")]
        public long idMaquina { get; set; }

        [Column("IMAGEM")]
        public byte[] imagem { get; set; }

        [Column("IMAGEMNOME")]
        public string imagemNome { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }

        [Column("IDCATEGORIADOCUMENTOS")]
        public long? IDCategoriaDocumentos { get; set; }

        [Column("CATEGORIADOCUMENTOS")]
        public string categoriaDocumentos { get; set; }

        [SQLite.Ignore]
        public string CategoriaDocumentos { get { return categoriaDocumentos; } set { categoriaDocumentos = value; } }

        [Ignore]
        public string imagemReferencia { get; set; }

        [Ignore]
        public bool novo { get; set; }

        [Ignore]
        public bool alterado { get; set; }

        [Ignore]
        public bool excluido { get; set; }
    }
}
