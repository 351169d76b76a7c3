//The kinds of modifier a shell mod gives (shop and shell stats name them)
public enum SHELLMODTYPE { None }
