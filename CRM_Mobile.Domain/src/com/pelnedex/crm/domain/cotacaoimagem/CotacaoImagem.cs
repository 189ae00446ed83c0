/*
 * Holds an image's bytes, file name and note together with the idCotacao it belongs to; no
 * property carries a column attribute.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.cotacaoimagem
{
    public class CotacaoImagem
    {
        /// <summary>
        /// A new instance starts at -1 rather than the default 0 until a key is assigned.
        /// </summary>
        public long idCotacaoImagem { get; set; } = -1;
        public long idCotacao { get; set; }
        public Byte[] imagem { get; set; }
        public string imagemNome { get; set; }
        public string observacao { get; set; }
        public DateTime dataCadastro { get; set; }
    }
}
