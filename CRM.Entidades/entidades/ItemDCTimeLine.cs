using System;
using System.Collections.Generic;

namespace CRM.Entidades.entidades
{
    public class ItemDCTimeLine
    {
        public string Descricao { get; set; }
    }
}
