/*
 * Maps one image of a service attendance: its bytes, name, note, order, highlight value,
 * registration date and position as text. It links to ServicoAtendimento through
 * idServicoAtendimento. The trailing flags and formatted coordinates carry no Column attribute.
 */
using System;
using SQLite;


namespace com.pelnedex.crm.domain.servicoatendimentoimagem
{
    public class ServicoAtendimentoImagem
    {
        [SQLite.PrimaryKey, SQLite.Column("IDSERVICOATENDIMENTOIMAGEM")]
        public long? idServicoAtendimentoImagem { get; set; }

        [SQLite.Column("IDSERVICOATENDIMENTO")]
        public long? idServicoAtendimento { get; set; }

        [SQLite.Column("IMAGEMNOME")]
        public string imagemNome { get; set; }

        [SQLite.Column("IMAGEM")]
        public byte[] imagem { get; set; }

        /// <summary>
        /// Excluded from mapping, so it is never written to or read from the table.
        /// </summary>
        [SQLite.Ignore]
        public string imagemReferencia { get; set; }

        [SQLite.Column("OBSERVACAO")]
        public string observacao { get; set; }

        [SQLite.Column("ORDEM")]
        public int ordem { get; set; }

        [SQLite.Column("IMAGEMDESTAQUE")]
        public decimal imagemdestaque { get; set; }

        /// <summary>
        /// Non-nullable, so an unfilled date is DateTime.MinValue rather than null.
        /// </summary>
        [SQLite.Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }

        [SQLite.Column("LATITUDE")]
        public string Latitude { get; set; }

        [SQLite.Column("LONGITUDE")]
        public string Longitude { get; set; }

        //Exclusivo do Aplicativo
        public Boolean alterado { get; set; }
        public Boolean excluido { get; set; }
        public Boolean novo { get; set; }
        public Boolean alteradoOrdem { get; set; }

        /// <summary>
        /// Both start as empty strings, so they are never null unless set to null.
        /// </summary>
        public string LatitudeFormatado { get; set; } = string.Empty;

        public string LongitudeFormatado { get; set;} = string.Empty;

    }

}
