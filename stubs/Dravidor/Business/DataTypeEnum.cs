// Stand-in for the maker's library (Dravidor.Business): the data types of generic properties.
using System;
using System.Linq;

namespace Dravidor.Business
{
    /// <summary>The data type of a property. Names that share a value are aliases of one kind.</summary>
    public enum DataTypeEnum
    {
        False = 0,
        TextualShort = 1,
        TextualLong = 2,
        MultilineText = 2,
        TextualFixed = 3,
        TextualOpen = 4,
        DropDown = 4,
        TextualObservation = 5,
        Uri = 6,
        Url = 6,
        Email = 7,
        Boolean = 8,
        BoolOnOff = 8,
        CheckBox = 9,
        YN = 9,
        BoolYN = 9,
        CheckBoxLiteral = 10,
        TF = 10,
        Bool = 10,
        Integer = 11,
        Decimal = 12,
        Date = 13,
        GUID = 14,
        CategoricalDataType = 15,
        GenericClass = 15,
    }

    public static class DataTypeEnumExtensions
    {
        /// <summary>Every selectable data type once, in enum order (no False): Display = friendly name, Value = the enum.</summary>
        public static DisplayValueItems GetList(this DataTypeEnum ignored)
        {
            var list = new DisplayValueItems();
            foreach (var t in Enum.GetValues(typeof(DataTypeEnum)).Cast<DataTypeEnum>().Distinct())
                if (t != DataTypeEnum.False)
                    list.Add(t.GetDisplay(), t);
            return list;
        }

        /// <summary>True for the kinds whose value is text.</summary>
        public static bool IsString(this DataTypeEnum t)
        {
            switch (t)
            {
                case DataTypeEnum.TextualShort:
                case DataTypeEnum.TextualLong:
                case DataTypeEnum.TextualFixed:
                case DataTypeEnum.TextualOpen:
                case DataTypeEnum.TextualObservation:
                case DataTypeEnum.Uri:
                case DataTypeEnum.Email:
                    return true;
                default:
                    return false;
            }
        }

        public static string GetDisplay(this DataTypeEnum t)
        {
            switch (t)
            {
                case DataTypeEnum.TextualShort: return "Short text";
                case DataTypeEnum.TextualLong: return "Long text";
                case DataTypeEnum.TextualFixed: return "Fixed text";
                case DataTypeEnum.TextualOpen: return "Text with suggestions";
                case DataTypeEnum.TextualObservation: return "Observation";
                case DataTypeEnum.Uri: return "Link";
                case DataTypeEnum.Email: return "E-mail";
                case DataTypeEnum.Boolean: return "On/Off";
                case DataTypeEnum.CheckBox: return "Yes/No";
                case DataTypeEnum.CheckBoxLiteral: return "True/False";
                case DataTypeEnum.Integer: return "Integer";
                case DataTypeEnum.Decimal: return "Decimal";
                case DataTypeEnum.Date: return "Date";
                case DataTypeEnum.GUID: return "GUID";
                case DataTypeEnum.CategoricalDataType: return "Categorical";
                default: return "None";
            }
        }
    }
}
