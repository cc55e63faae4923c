/*
 * Holds the pool of characters a password may be drawn from, with length and attempt limits, as an
 * IPasswordSettings for the PasswordGenerator library. The constructor records which of six fixed
 * character groups are wanted and builds CharacterSet from them once. After that, the fluent Add
 * and Remove methods change CharacterSet in place by appending or stripping characters, keep the
 * matching flags in step, and return the same instance for chaining. When built with usingDefaults
 * true, the first Add or Remove call wipes the constructed pool and flags, so a chain of calls
 * describes the pool from scratch instead of extending the defaults.
 */
using System;
using System.Text;
using PasswordGenerator;

namespace PasswordServer.Client.Resources;

public class CustomPasswordSettings : IPasswordSettings
{
    private const string DefaultLowercaseCharacters = "abcdefghijklmnopqrstuvwxyz";
    private const string DefaultUppercaseCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    private const string DefaultNumericCharacters = "0123456789";
    private const string DefaultFirstSpecialCharacters = "-!#$%&*@\\";
    private const string DefaultSecondSpecialCharacters = "`~^_=+|;:'\",";
    private const string DefaultThirdSpecialCharacters = "[]{}()<>";
    /// <summary>
    /// Minimum and maximum only feed the read-only MinimumLength and MaximumLength; PasswordLength
    /// is stored as given and is not checked against them here.
    /// </summary>
    private const int DefaultMinPasswordLength = 4;
    private const int DefaultMaxPasswordLength = 256;

    public string AdditionalCharacters { get; set; }
    public string RestrictedCharacters { get; set; }
    /// <summary>
    /// Cleared by StopUsingDefaults on the first Add or Remove call, so the wipe happens at most
    /// once per instance.
    /// </summary>
    private bool UsingDefaults { get; set; }
    
    public bool IncludeLowercase { get; private set; }
    public bool IncludeUppercase { get; private set; }
    public bool IncludeNumeric { get; private set; }
    public bool IncludeSpecialFirst { get; private set; }
    public bool IncludeSpecialSecond { get; private set; }
    public bool IncludeSpecialThird { get; private set; }
    public bool IncludeAdditional { get; private set; }
    public bool RemoveRestricted { get; private set; }
    /// <summary>
    /// Publicly settable, unlike the flags, so it can change after construction without touching
    /// CharacterSet.
    /// </summary>
    public int PasswordLength { get; set; }
    public string CharacterSet { get; private set; }
    
    public int MaximumAttempts { get; }
    public int MinimumLength { get; }
    public int MaximumLength { get; }
    
    public string SpecialCharacters
    {
        get => DefaultFirstSpecialCharacters;
        set => throw new NotImplementedException();
    }

    /// <summary>
    /// True when at least one of the three special groups is included.
    /// </summary>
    public bool IncludeSpecial
    {
        get => IncludeSpecialFirst || IncludeSpecialSecond || IncludeSpecialThird;
        set => throw new NotImplementedException();
    }

    public CustomPasswordSettings(bool includeLowercase, bool includeUppercase, bool includeNumeric,
        bool includeSpecialFirst, bool includeSpecialSecond, bool includeSpecialThird,
        bool includeAdditional, bool removeRestricted, int passwordLength, int maximumAttempts, bool usingDefaults)
    {
        IncludeLowercase = includeLowercase;
        IncludeUppercase = includeUppercase;
        IncludeNumeric = includeNumeric;
        IncludeSpecialFirst = includeSpecialFirst;
        IncludeSpecialSecond = includeSpecialSecond;
        IncludeSpecialThird = includeSpecialThird;
        IncludeAdditional = includeAdditional;
        RemoveRestricted = removeRestricted;
        PasswordLength = passwordLength;
        MaximumAttempts = maximumAttempts;
        MinimumLength = DefaultMinPasswordLength;
        MaximumLength = DefaultMaxPasswordLength;
        UsingDefaults = usingDefaults;
        AdditionalCharacters = "";
        RestrictedCharacters = "";
        
        // AdditionalCharacters and RestrictedCharacters are both still empty at this point, so the
        // additional and restricted steps of the build add and remove nothing here.
        CharacterSet = BuildCharacterSet(includeLowercase, includeUppercase, includeNumeric,
            includeSpecialFirst, includeSpecialSecond, includeSpecialThird, includeAdditional, removeRestricted);
    }

    public IPasswordSettings AddLowercase()
    {
        // For example, built with lowercase and numeric and usingDefaults true, CharacterSet holds
        // 36 characters; this call first empties it, and the result is just the 26 lowercase
        // letters.
        StopUsingDefaults();
        IncludeLowercase = true;
        // Appends without checking for duplicates, so calling this twice puts the 26 letters in
        // CharacterSet twice.
        CharacterSet += DefaultLowercaseCharacters;
        return this;
    }
    
    public IPasswordSettings AddUppercase()
    {
        StopUsingDefaults();
        IncludeUppercase = true;
        CharacterSet += DefaultUppercaseCharacters;
        return this;
    }
    
    public IPasswordSettings AddNumeric()
    {
        StopUsingDefaults();
        IncludeNumeric = true;
        CharacterSet += DefaultNumericCharacters;
        return this;
    }
    
    public IPasswordSettings AddSpecialFirst()
    {
        StopUsingDefaults();
        IncludeSpecialFirst = true;
        CharacterSet += DefaultFirstSpecialCharacters;
        return this;
    }
    
    public IPasswordSettings AddSpecialSecond()
    {
        StopUsingDefaults();
        IncludeSpecialSecond = true;
        CharacterSet += DefaultSecondSpecialCharacters;
        return this;
    }
    
    public IPasswordSettings AddSpecialThird()
    {
        StopUsingDefaults();
        IncludeSpecialThird = true;
        CharacterSet += DefaultThirdSpecialCharacters;
        return this;
    }
    
    public IPasswordSettings AddCharacters(string charactersToAdd)
    {
        // Calling this again replaces AdditionalCharacters, but characters appended by earlier
        // calls stay in CharacterSet.
        StopUsingDefaults();
        IncludeAdditional = true;
        AdditionalCharacters = charactersToAdd;
        // Concatenating a null string leaves CharacterSet unchanged.
        CharacterSet += charactersToAdd;
        return this;
    }

    /// <summary>
    /// Acts only on the current CharacterSet: characters removed here come back if a later Add call
    /// appends a group that contains them.
    /// </summary>
    public IPasswordSettings RemoveCharacters(string charactersToRemove)
    {
        StopUsingDefaults();
        RemoveRestricted = true;
        // Holds only the latest argument; earlier restricted characters are not kept here.
        RestrictedCharacters = charactersToRemove;
        
        // A null argument throws here, after RemoveRestricted and RestrictedCharacters have
        // already been set.
        foreach (var characterToRemove in charactersToRemove)
        {
            if (CharacterSet.Contains(characterToRemove))
            {
                // Every occurrence is removed, also of a character that appears twice in
                // CharacterSet (for example one passed to AddCharacters that is also in a default
                // group).
                CharacterSet = CharacterSet.Replace(characterToRemove.ToString(), string.Empty);
            }
        }
        return this;
    }
    
    private string BuildCharacterSet(bool includeLowercase, bool includeUppercase, bool includeNumeric,
        bool includeSpecialFirst, bool includeSpecialSecond, bool includeSpecialThird,
        bool includeAdditional, bool removeRestricted)
    {
        // Groups are appended in a fixed order: lowercase, uppercase, numeric, the three special
        // groups, then AdditionalCharacters.
        var charSet = new StringBuilder();

        if (includeLowercase)
        {
            charSet.Append(DefaultLowercaseCharacters);
        }
        
        if (includeUppercase)
        {
            charSet.Append(DefaultUppercaseCharacters);
        }
        
        if (includeNumeric)
        {
            charSet.Append(DefaultNumericCharacters);
        }
        
        if (includeSpecialFirst)
        {
            charSet.Append(DefaultFirstSpecialCharacters);
        }
        
        if (includeSpecialSecond)
        {
            charSet.Append(DefaultSecondSpecialCharacters);
        }
        
        if (includeSpecialThird)
        {
            charSet.Append(DefaultThirdSpecialCharacters);
        }
        
        if (includeAdditional)
        {
            charSet.Append(AdditionalCharacters);
        }
        
        if (removeRestricted)
        {
            foreach (var characterToRemove in RestrictedCharacters)
            {
                // Re-read on each pass because the builder shrinks as characters are removed.
                var stringCharSet = charSet.ToString();
                
                if (stringCharSet.Contains(characterToRemove))
                {
                    // Removes only the last occurrence of each restricted character, unlike
                    // RemoveCharacters, which removes all of them. For example, the first special
                    // group plus an additional "-" gives two dashes; a restricted "-" removes only
                    // the second.
                    charSet.Remove(stringCharSet.LastIndexOf(characterToRemove), 1);
                }
            }
        }

        return charSet.ToString();
    }

    private void StopUsingDefaults()
    {
        // Runs once: after UsingDefaults becomes false, later calls leave CharacterSet and the
        // flags alone and only add to or strip from them.
        if (UsingDefaults)
        {
            CharacterSet = string.Empty;
            IncludeLowercase = false;
            IncludeUppercase = false;
            IncludeNumeric = false;
            IncludeSpecialFirst = false;
            IncludeSpecialSecond = false;
            IncludeSpecialThird = false;
            IncludeAdditional = false;
            RemoveRestricted = false;
            UsingDefaults = false;
        }
    }

    public IPasswordSettings AddSpecial(string specialCharactersToAdd)
    {
        throw new NotImplementedException();
    }

    public IPasswordSettings AddSpecial()
    {
        throw new NotImplementedException();
    }
}
