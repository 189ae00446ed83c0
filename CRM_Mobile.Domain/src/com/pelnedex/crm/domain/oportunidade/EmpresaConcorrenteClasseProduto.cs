using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Product group and brand a competing company sells.
    /// </summary>
    public class EmpresaConcorrenteClasseProduto
    {
        [PrimaryKey, Column("IDEMPRESACONCORRENTECLASSEPRODUTO")]
        public long IDEmpresaConcorrenteClasseProduto { get; set; }

        [Column("IDEMPRESACONCORRENTE")]
        public long? IDEmpresaConcorrente { get; set; }

        [Column("IDCLASSEDEPRODUTOGRUPO")]
        public long? IDClasseDeProdutoGrupo { get; set; }

        [Column("CLASSEDEPRODUTOGRUPO")]
        public string ClasseDeProdutoGrupo { get; set; }

        [Column("IDCLASSEDEPRODUTOMARCA")]
        public long? IDClasseDeProdutoMarca { get; set; }

        [Column("CLASSEDEPRODUTOMARCA")]
        public string ClasseDeProdutoMarca { get; set; }
    }
}
