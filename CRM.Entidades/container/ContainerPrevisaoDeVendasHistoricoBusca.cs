using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerPrevisaoDeVendasHistoricoBusca
    {
        public bool UsuarioADM { get; set; }
        public ConsultorEnum TipoConsultor { get; set; }
        public SituacaoUsuarioEnum SituacaoUsuario { get; set; }
        public List<Usuario> Usuario { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public List<Parceiro> Parceiro { get; set; }
        public List<Filial> Filial { get; set; }
        public List<Safra> Safra { get; set; }
        public bool ConsiderarExcluidos { get; set; }
    }
}
