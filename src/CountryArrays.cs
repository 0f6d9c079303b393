/// <summary>
/// Every country and territory with an ISO 3166-1 alpha-2 code: English short names and their
/// upper-case codes, parallel arrays. The names go alphabetically, except that a name containing
/// another stands before it ("Nigeria" before "Niger", "Romania" before "Oman"), because
/// GameManager.ResolveCountryCode takes the first name found in a location.
/// </summary>
public static class CountryArrays
{
    public static string[] Names = {
        "Afghanistan",
        "Albania",
        "Algeria",
        "American Samoa",
        "Andorra",
        "Angola",
        "Anguilla",
        "Antarctica",
        "Antigua and Barbuda",
        "Argentina",
        "Armenia",
        "Aruba",
        "Australia",
        "Austria",
        "Azerbaijan",
        "Bahamas",
        "Bahrain",
        "Bangladesh",
        "Barbados",
        "Belarus",
        "Belgium",
        "Belize",
        "Benin",
        "Bermuda",
        "Bhutan",
        "Bolivia",
        "Bonaire, Sint Eustatius and Saba",
        "Bosnia and Herzegovina",
        "Botswana",
        "Bouvet Island",
        "Brazil",
        "British Indian Ocean Territory",
        "British Virgin Islands",
        "Brunei",
        "Bulgaria",
        "Burkina Faso",
        "Burundi",
        "Cambodia",
        "Cameroon",
        "Canada",
        "Cape Verde",
        "Cayman Islands",
        "Central African Republic",
        "Chad",
        "Chile",
        "China",
        "Christmas Island",
        "Cocos (Keeling) Islands",
        "Colombia",
        "Comoros",
        "Cook Islands",
        "Costa Rica",
        "Croatia",
        "Cuba",
        "Curaçao",
        "Cyprus",
        "Czech Republic",
        "Côte d'Ivoire",
        "Democratic Republic of the Congo",
        "Congo",
        "Denmark",
        "Djibouti",
        "Dominican Republic",
        "Dominica",
        "Ecuador",
        "Egypt",
        "El Salvador",
        "Equatorial Guinea",
        "Eritrea",
        "Estonia",
        "Eswatini",
        "Ethiopia",
        "Falkland Islands",
        "Faroe Islands",
        "Fiji",
        "Finland",
        "France",
        "French Guiana",
        "French Polynesia",
        "French Southern Territories",
        "Gabon",
        "Gambia",
        "Germany",
        "Ghana",
        "Gibraltar",
        "Greece",
        "Greenland",
        "Grenada",
        "Guadeloupe",
        "Guam",
        "Guatemala",
        "Guernsey",
        "Guinea-Bissau",
        "Guyana",
        "Haiti",
        "Heard Island and McDonald Islands",
        "Honduras",
        "Hong Kong",
        "Hungary",
        "Iceland",
        "India",
        "Indonesia",
        "Iran",
        "Iraq",
        "Ireland",
        "Isle of Man",
        "Israel",
        "Italy",
        "Jamaica",
        "Japan",
        "Jersey",
        "Jordan",
        "Kazakhstan",
        "Kenya",
        "Kiribati",
        "Kuwait",
        "Kyrgyzstan",
        "Laos",
        "Latvia",
        "Lebanon",
        "Lesotho",
        "Liberia",
        "Libya",
        "Liechtenstein",
        "Lithuania",
        "Luxembourg",
        "Macao",
        "Macedonia",
        "Madagascar",
        "Malawi",
        "Malaysia",
        "Maldives",
        "Malta",
        "Marshall Islands",
        "Martinique",
        "Mauritania",
        "Mauritius",
        "Mayotte",
        "Mexico",
        "Micronesia",
        "Moldova",
        "Monaco",
        "Mongolia",
        "Montenegro",
        "Montserrat",
        "Morocco",
        "Mozambique",
        "Myanmar",
        "Namibia",
        "Nauru",
        "Nepal",
        "Netherlands",
        "New Caledonia",
        "New Zealand",
        "Nicaragua",
        "Nigeria",
        "Niger",
        "Niue",
        "Norfolk Island",
        "North Korea",
        "Northern Mariana Islands",
        "Norway",
        "Pakistan",
        "Palau",
        "Palestine",
        "Panama",
        "Papua New Guinea",
        "Guinea",
        "Paraguay",
        "Peru",
        "Philippines",
        "Pitcairn",
        "Poland",
        "Portugal",
        "Puerto Rico",
        "Qatar",
        "Romania",
        "Oman",
        "Russia",
        "Rwanda",
        "Réunion",
        "Saint Barthélemy",
        "Saint Helena, Ascension and Tristan da Cunha",
        "Saint Kitts and Nevis",
        "Saint Lucia",
        "Saint Martin",
        "Saint Pierre and Miquelon",
        "Saint Vincent and the Grenadines",
        "Samoa",
        "San Marino",
        "Sao Tome and Principe",
        "Saudi Arabia",
        "Senegal",
        "Serbia",
        "Seychelles",
        "Sierra Leone",
        "Singapore",
        "Sint Maarten",
        "Slovakia",
        "Slovenia",
        "Solomon Islands",
        "Somalia",
        "Mali",
        "South Africa",
        "South Georgia and the South Sandwich Islands",
        "Georgia",
        "South Korea",
        "South Sudan",
        "Spain",
        "Sri Lanka",
        "Sudan",
        "Suriname",
        "Svalbard and Jan Mayen",
        "Sweden",
        "Switzerland",
        "Syria",
        "Taiwan",
        "Tajikistan",
        "Tanzania",
        "Thailand",
        "Timor-Leste",
        "Togo",
        "Tokelau",
        "Tonga",
        "Trinidad and Tobago",
        "Tunisia",
        "Turkey",
        "Turkmenistan",
        "Turks and Caicos Islands",
        "Tuvalu",
        "U.S. Virgin Islands",
        "Uganda",
        "Ukraine",
        "United Arab Emirates",
        "United Kingdom",
        "United States Minor Outlying Islands",
        "United States",
        "Uruguay",
        "Uzbekistan",
        "Vanuatu",
        "Vatican City",
        "Venezuela",
        "Vietnam",
        "Wallis and Futuna",
        "Western Sahara",
        "Yemen",
        "Zambia",
        "Zimbabwe",
        "Åland Islands"
    };

    public static string[] Abbreviations = {
        "AF", // Afghanistan
        "AL", // Albania
        "DZ", // Algeria
        "AS", // American Samoa
        "AD", // Andorra
        "AO", // Angola
        "AI", // Anguilla
        "AQ", // Antarctica
        "AG", // Antigua and Barbuda
        "AR", // Argentina
        "AM", // Armenia
        "AW", // Aruba
        "AU", // Australia
        "AT", // Austria
        "AZ", // Azerbaijan
        "BS", // Bahamas
        "BH", // Bahrain
        "BD", // Bangladesh
        "BB", // Barbados
        "BY", // Belarus
        "BE", // Belgium
        "BZ", // Belize
        "BJ", // Benin
        "BM", // Bermuda
        "BT", // Bhutan
        "BO", // Bolivia
        "BQ", // Bonaire, Sint Eustatius and Saba
        "BA", // Bosnia and Herzegovina
        "BW", // Botswana
        "BV", // Bouvet Island
        "BR", // Brazil
        "IO", // British Indian Ocean Territory
        "VG", // British Virgin Islands
        "BN", // Brunei
        "BG", // Bulgaria
        "BF", // Burkina Faso
        "BI", // Burundi
        "KH", // Cambodia
        "CM", // Cameroon
        "CA", // Canada
        "CV", // Cape Verde
        "KY", // Cayman Islands
        "CF", // Central African Republic
        "TD", // Chad
        "CL", // Chile
        "CN", // China
        "CX", // Christmas Island
        "CC", // Cocos (Keeling) Islands
        "CO", // Colombia
        "KM", // Comoros
        "CK", // Cook Islands
        "CR", // Costa Rica
        "HR", // Croatia
        "CU", // Cuba
        "CW", // Curaçao
        "CY", // Cyprus
        "CZ", // Czech Republic
        "CI", // Côte d'Ivoire
        "CD", // Democratic Republic of the Congo
        "CG", // Congo
        "DK", // Denmark
        "DJ", // Djibouti
        "DO", // Dominican Republic
        "DM", // Dominica
        "EC", // Ecuador
        "EG", // Egypt
        "SV", // El Salvador
        "GQ", // Equatorial Guinea
        "ER", // Eritrea
        "EE", // Estonia
        "SZ", // Eswatini
        "ET", // Ethiopia
        "FK", // Falkland Islands
        "FO", // Faroe Islands
        "FJ", // Fiji
        "FI", // Finland
        "FR", // France
        "GF", // French Guiana
        "PF", // French Polynesia
        "TF", // French Southern Territories
        "GA", // Gabon
        "GM", // Gambia
        "DE", // Germany
        "GH", // Ghana
        "GI", // Gibraltar
        "GR", // Greece
        "GL", // Greenland
        "GD", // Grenada
        "GP", // Guadeloupe
        "GU", // Guam
        "GT", // Guatemala
        "GG", // Guernsey
        "GW", // Guinea-Bissau
        "GY", // Guyana
        "HT", // Haiti
        "HM", // Heard Island and McDonald Islands
        "HN", // Honduras
        "HK", // Hong Kong
        "HU", // Hungary
        "IS", // Iceland
        "IN", // India
        "ID", // Indonesia
        "IR", // Iran
        "IQ", // Iraq
        "IE", // Ireland
        "IM", // Isle of Man
        "IL", // Israel
        "IT", // Italy
        "JM", // Jamaica
        "JP", // Japan
        "JE", // Jersey
        "JO", // Jordan
        "KZ", // Kazakhstan
        "KE", // Kenya
        "KI", // Kiribati
        "KW", // Kuwait
        "KG", // Kyrgyzstan
        "LA", // Laos
        "LV", // Latvia
        "LB", // Lebanon
        "LS", // Lesotho
        "LR", // Liberia
        "LY", // Libya
        "LI", // Liechtenstein
        "LT", // Lithuania
        "LU", // Luxembourg
        "MO", // Macao
        "MK", // Macedonia
        "MG", // Madagascar
        "MW", // Malawi
        "MY", // Malaysia
        "MV", // Maldives
        "MT", // Malta
        "MH", // Marshall Islands
        "MQ", // Martinique
        "MR", // Mauritania
        "MU", // Mauritius
        "YT", // Mayotte
        "MX", // Mexico
        "FM", // Micronesia
        "MD", // Moldova
        "MC", // Monaco
        "MN", // Mongolia
        "ME", // Montenegro
        "MS", // Montserrat
        "MA", // Morocco
        "MZ", // Mozambique
        "MM", // Myanmar
        "NA", // Namibia
        "NR", // Nauru
        "NP", // Nepal
        "NL", // Netherlands
        "NC", // New Caledonia
        "NZ", // New Zealand
        "NI", // Nicaragua
        "NG", // Nigeria
        "NE", // Niger
        "NU", // Niue
        "NF", // Norfolk Island
        "KP", // North Korea
        "MP", // Northern Mariana Islands
        "NO", // Norway
        "PK", // Pakistan
        "PW", // Palau
        "PS", // Palestine
        "PA", // Panama
        "PG", // Papua New Guinea
        "GN", // Guinea
        "PY", // Paraguay
        "PE", // Peru
        "PH", // Philippines
        "PN", // Pitcairn
        "PL", // Poland
        "PT", // Portugal
        "PR", // Puerto Rico
        "QA", // Qatar
        "RO", // Romania
        "OM", // Oman
        "RU", // Russia
        "RW", // Rwanda
        "RE", // Réunion
        "BL", // Saint Barthélemy
        "SH", // Saint Helena, Ascension and Tristan da Cunha
        "KN", // Saint Kitts and Nevis
        "LC", // Saint Lucia
        "MF", // Saint Martin
        "PM", // Saint Pierre and Miquelon
        "VC", // Saint Vincent and the Grenadines
        "WS", // Samoa
        "SM", // San Marino
        "ST", // Sao Tome and Principe
        "SA", // Saudi Arabia
        "SN", // Senegal
        "RS", // Serbia
        "SC", // Seychelles
        "SL", // Sierra Leone
        "SG", // Singapore
        "SX", // Sint Maarten
        "SK", // Slovakia
        "SI", // Slovenia
        "SB", // Solomon Islands
        "SO", // Somalia
        "ML", // Mali
        "ZA", // South Africa
        "GS", // South Georgia and the South Sandwich Islands
        "GE", // Georgia
        "KR", // South Korea
        "SS", // South Sudan
        "ES", // Spain
        "LK", // Sri Lanka
        "SD", // Sudan
        "SR", // Suriname
        "SJ", // Svalbard and Jan Mayen
        "SE", // Sweden
        "CH", // Switzerland
        "SY", // Syria
        "TW", // Taiwan
        "TJ", // Tajikistan
        "TZ", // Tanzania
        "TH", // Thailand
        "TL", // Timor-Leste
        "TG", // Togo
        "TK", // Tokelau
        "TO", // Tonga
        "TT", // Trinidad and Tobago
        "TN", // Tunisia
        "TR", // Turkey
        "TM", // Turkmenistan
        "TC", // Turks and Caicos Islands
        "TV", // Tuvalu
        "VI", // U.S. Virgin Islands
        "UG", // Uganda
        "UA", // Ukraine
        "AE", // United Arab Emirates
        "GB", // United Kingdom
        "UM", // United States Minor Outlying Islands
        "US", // United States
        "UY", // Uruguay
        "UZ", // Uzbekistan
        "VU", // Vanuatu
        "VA", // Vatican City
        "VE", // Venezuela
        "VN", // Vietnam
        "WF", // Wallis and Futuna
        "EH", // Western Sahara
        "YE", // Yemen
        "ZM", // Zambia
        "ZW", // Zimbabwe
        "AX"  // Åland Islands
    };
}
