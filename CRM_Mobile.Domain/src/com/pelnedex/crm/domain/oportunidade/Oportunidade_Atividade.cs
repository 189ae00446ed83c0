using System;
using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Activity (call, visit, ...) planned or done on an opportunity.
    /// </summary>
    public class Oportunidade_Atividade
    {
        [PrimaryKey, Column("IDOPORTUNIDADE_ATIVIDADE")]
        public long IDOportunidade_Atividade { get; set; }

        [Column("IDOPORTUNIDADE")]
        public long? IDOportunidade { get; set; }

        [Column("OPORTUNIDADE")]
        public string Oportunidade { get; set; }

        [Column("IDOPORTUNIDADE_TIPO_ATIVIDADE")]
        public long? IDOportunidade_Tipo_Atividade { get; set; }

        [Column("TIPOATIVIDADE")]
        public string TipoAtividade { get; set; }

        [Column("TIPOATIVIDADE_ICONE")]
        public string TipoAtividade_Icone { get; set; }

        [Column("ICONE")]
        public string Icone { get; set; }

        [Column("TITULO")]
        public string Titulo { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }

        [Column("DURACAO")]
        public decimal? Duracao { get; set; }

        [Column("CONCLUIDA")]
        public bool Concluida { get; set; }

        [Column("ATRASADA")]
        public bool Atrasada { get; set; }

        [Column("IDCONTATO")]
        public long? IDContato { get; set; }

        [Column("CONTATO")]
        public string Contato { get; set; }

        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }

        [Column("PARCEIRO")]
        public string Parceiro { get; set; }

        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }

        [Column("USUARIO_CRIADOR")]
        public string Usuario_Criador { get; set; }

        [Column("IDUSUARIORESPONSAVEL")]
        public long? IDUsuarioResponsavel { get; set; }

        [Column("USUARIO_RESPONSAVEL")]
        public string Usuario_Responsavel { get; set; }
    }
}
