/*
 * Looks up ValueObject cells by config name, row and column, with existence checks; IHasConfReader
 * exposes a reader.
 */
using Jalnera.Commons;

public interface IConfReader
{
    ValueObject GetConfValue(string confName, string row, string col);
    bool HasConf(string confName);
    bool HasConfValue(string confName, string row, string col);
}

public interface IHasConfReader
{
    IConfReader ConfReader { get; }
}
