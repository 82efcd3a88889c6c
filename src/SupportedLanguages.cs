/*
 * Holds the game's language catalogue and a Georgian text table as static lists, and looks entries
 * up by enum key. supportedLanguages pairs each SupportedLanguages value with the label shown for
 * it, and getCurrentLanguageString scans it to turn a stored enum into that label.
 * georgianLanguageTranslation pairs WordIDs with Georgian text and is read only through
 * getGeorgianLanguageTranslatedWord. Both lookups are linear scans that stop at the first match
 * and return a fixed default when nothing matches. A second class keeps the same labels as plain
 * strings in the same order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static-only holder: nothing here needs an instance, and all of its state lives in the two lists,
/// which are initialised before the class is first used.
/// </summary>
public class SupportedLanguagesObjectClass
{
    /// <summary>
    /// Each entry pairs an enum value with its display label, written in that language. The Unknown
    /// value carries the Georgian label, so Unknown stands for Georgian wherever this list is
    /// consulted. The field is public, static and not readonly, so any code can add, remove or
    /// replace entries, and getCurrentLanguageString will see the change.
    /// </summary>
    public static List<LanguageObject> supportedLanguages = new List<LanguageObject>()
    {
        new LanguageObject(SupportedLanguages.English, "English"), new LanguageObject(SupportedLanguages.Dutch, "Dutch"),
        new LanguageObject(SupportedLanguages.French, "Français"), new LanguageObject(SupportedLanguages.German, "Deutsch"),
        new LanguageObject(SupportedLanguages.Italian, "Italiano"), new LanguageObject(SupportedLanguages.Japanese, "日本語"),
        new LanguageObject(SupportedLanguages.Polish, "Polska"), new LanguageObject(SupportedLanguages.Portuguese, "Português"),
        new LanguageObject(SupportedLanguages.Russian, "Pусский"), new LanguageObject(SupportedLanguages.Spanish, "Español"),
        new LanguageObject(SupportedLanguages.Unknown, "ქართული"),
    };

    /// <summary>
    /// Lookup table for getGeorgianLanguageTranslatedWord, keyed by WordIDs; an id missing from it
    /// gets no Georgian text. Strings come back exactly as written, so the spaces around the yes
    /// and no entries reach the caller. Because the scan stops at the first match, list order
    /// decides which entry wins when an id appears more than once.
    /// </summary>
    private static List<GeorgianLanguageWordObject> georgianLanguageTranslation = new List<GeorgianLanguageWordObject>()
    {
        new GeorgianLanguageWordObject(WordIDs.about_game_id, "თამაშის შესახებ"),
        new GeorgianLanguageWordObject(WordIDs.antialiasing_id, "ანტი-ალიასინგი"),
        new GeorgianLanguageWordObject(WordIDs.ambient_occlusion_id, "ამბიენტის ოკლუზია"),
        new GeorgianLanguageWordObject(WordIDs.artist_id, "UI არტისტი"),
        new GeorgianLanguageWordObject(WordIDs.add_id, "დამატება"),
        new GeorgianLanguageWordObject(WordIDs.apply_id, "შესრულება"),
        new GeorgianLanguageWordObject(WordIDs.automatic_id, "ავტომატიკა"),
        new GeorgianLanguageWordObject(WordIDs.back_id, "უკან"),
        new GeorgianLanguageWordObject(WordIDs.bakhmaro_id, "ბახმარო"),
        new GeorgianLanguageWordObject(WordIDs.borjomi_id, "აკაგის მთა"),
        new GeorgianLanguageWordObject(WordIDs.body_its_id, "ბოდიკიტები"),
        new GeorgianLanguageWordObject(WordIDs.brakes_color_id, "ხუნდის ფერი"),
        new GeorgianLanguageWordObject(WordIDs.break_id, "მუხრუჭი"),
        new GeorgianLanguageWordObject(WordIDs.camera_id, "კამერა"),
        new GeorgianLanguageWordObject(WordIDs.carcolor, "მანქანის ფერი"),
        new GeorgianLanguageWordObject(WordIDs.car_driving_gear_id, "გადაცემათა კოლოფი"),
        new GeorgianLanguageWordObject(WordIDs.choose_id, "არჩევა"),
        new GeorgianLanguageWordObject(WordIDs.circuit_id, "წრიული"),
        new GeorgianLanguageWordObject(WordIDs.circuit_mode_id, "მოცემულ დროში, დააგროვეთ რაც შეიძლება მეტი ქულა"),
        new GeorgianLanguageWordObject(WordIDs.color_id, "ფერი"),
        new GeorgianLanguageWordObject(WordIDs.controls_id, "მართვა"),
        new GeorgianLanguageWordObject(WordIDs.coming_soon_id, "მალე დაემატება"),
        new GeorgianLanguageWordObject(WordIDs.counter_steering_id, "მოხვევის წინაღობა"),
        new GeorgianLanguageWordObject(WordIDs.create_id, "შექმნა"),
        new GeorgianLanguageWordObject(WordIDs.create_room_id, "ოთახის შექმნა"),
        new GeorgianLanguageWordObject(WordIDs.delete_id, "წაშლა"),
        new GeorgianLanguageWordObject(WordIDs.difficulty_variations_id, "სირთულე"),
        new GeorgianLanguageWordObject(WordIDs.dyno_id, "დინო"),
        new GeorgianLanguageWordObject(WordIDs.demo_id, "დემო ვერსია"),
        new GeorgianLanguageWordObject(WordIDs.events_id, "ღონისძიება"),
        new GeorgianLanguageWordObject(WordIDs.events_desc_id, "მიიღე მონაწილეობა საშეჯიბრო ღონისძიებებში"),
        new GeorgianLanguageWordObject(WordIDs.edit_id, "რედაქტირება"),
        new GeorgianLanguageWordObject(WordIDs.endless_id, "უსასრულო"),
        new GeorgianLanguageWordObject(WordIDs.endless_mode_id, "უსასრულო დრიფტი, არაფერს დაეჯახოთ"),
        new GeorgianLanguageWordObject(WordIDs.engine_upgrade_id, "ძრავი"),
        new GeorgianLanguageWordObject(WordIDs.failed_id, "ქულის დაკარგვა!"),
        new GeorgianLanguageWordObject(WordIDs.finish_id, "რბოლის დასრულება"),
        new GeorgianLanguageWordObject(WordIDs.flip_id, "შებრუნება"),
        new GeorgianLanguageWordObject(WordIDs.forward_grip_id, "წინა მოჭიდება"),
        new GeorgianLanguageWordObject(WordIDs.sideway_grip_id, "უკანა მოჭიდება"),
        new GeorgianLanguageWordObject(WordIDs.front_camber_id, "წინა დახრა"),
        new GeorgianLanguageWordObject(WordIDs.rear_camber_id, "უკანა დახრა"),
        new GeorgianLanguageWordObject(WordIDs.front_id, "წინა"),
        new GeorgianLanguageWordObject(WordIDs.gagra_id, "გაგრა"),
        new GeorgianLanguageWordObject(WordIDs.game_by, "თამაშის ავტორი"),
        new GeorgianLanguageWordObject(WordIDs.gamepad_id, "ჯოისტიკი"),
        new GeorgianLanguageWordObject(WordIDs.general_settings_id, "ძირითადი პარამეტრები"),
        new GeorgianLanguageWordObject(WordIDs.garage_id, "ავტოფარეხი"),
        new GeorgianLanguageWordObject(WordIDs.gombori_id, "გომბორი"),
        new GeorgianLanguageWordObject(WordIDs.gudauri_id, "გუდაური"),
        new GeorgianLanguageWordObject(WordIDs.graphics_id, "გრაფიკის პარამეტრები"),
        new GeorgianLanguageWordObject(WordIDs.hand_break_id, "ხელის მუხრუჭი"),
        new GeorgianLanguageWordObject(WordIDs.hub_color_id, "შიდა დისკი"),
        new GeorgianLanguageWordObject(WordIDs.iceland_id, "ისლანდია"),
        new GeorgianLanguageWordObject(WordIDs.join_id, "მიერთება"),
        new GeorgianLanguageWordObject(WordIDs.kazbegi_id, "ყაზბეგი"),
        new GeorgianLanguageWordObject(WordIDs.keyboard_id, "კლავიატურა"),
        new GeorgianLanguageWordObject(WordIDs.language_id, "ენა"),
        new GeorgianLanguageWordObject(WordIDs.leaderboard_id, "ლიდერბორდი"),
        new GeorgianLanguageWordObject(WordIDs.level_id, "დონე"),
        new GeorgianLanguageWordObject(WordIDs.left_id, "მარცხენა მხარე"),
        new GeorgianLanguageWordObject(WordIDs.look_back_id, "უკან გახედვა"),
        new GeorgianLanguageWordObject(WordIDs.right_id, "მარჯვენა მხარე"),
        new GeorgianLanguageWordObject(WordIDs.resolution_id, "რეზოლუცია"),
        new GeorgianLanguageWordObject(WordIDs.top_id, "ზედა მხარე"),
        new GeorgianLanguageWordObject(WordIDs.front_side_id, "წინა მხარე"),
        new GeorgianLanguageWordObject(WordIDs.back_side_id, "უკანა მხარე"),
        new GeorgianLanguageWordObject(WordIDs.manual_id, "მექანიკა"),
        new GeorgianLanguageWordObject(WordIDs.marocco_id, "უდაბნო, მაროკო"),
        new GeorgianLanguageWordObject(WordIDs.mestia_id, "მესტია"),
        new GeorgianLanguageWordObject(WordIDs.menu_id, "მენიუ"),
        new GeorgianLanguageWordObject(WordIDs.mountain_drift_id, "მთიდან დაშვება"),
        new GeorgianLanguageWordObject(WordIDs.motion_blur_id, "მოძრაობის ბლარი"),
        new GeorgianLanguageWordObject(WordIDs.move_id, "მოძრაობა"),
        new GeorgianLanguageWordObject(WordIDs.music_id, "მუსიკა"),
        new GeorgianLanguageWordObject(WordIDs.next_id, "შემდეგი"),
        new GeorgianLanguageWordObject(WordIDs.normandy_id, "ნორმანდია, საფრანგეთი"),
        new GeorgianLanguageWordObject(WordIDs.no_id, " არა "),
        new GeorgianLanguageWordObject(WordIDs.no_data_id, "მონაცემები არ არის"),
        new GeorgianLanguageWordObject(WordIDs.no_rooms_online_id, "ოთახები ვერ მოიძებნა"),
        new GeorgianLanguageWordObject(WordIDs.not_in_demo_id, "დემო ვერსიაში მიუწვდომელია"),
        new GeorgianLanguageWordObject(WordIDs.oni_id, "ონი"),
        new GeorgianLanguageWordObject(WordIDs.online_id, "ონლაინი"),
        new GeorgianLanguageWordObject(WordIDs.overall_game_quality_id, "თამაშის გრაფიკა"),
        new GeorgianLanguageWordObject(WordIDs.open_world_id, "ღია სამყარო"),
        new GeorgianLanguageWordObject(WordIDs.open_world_desc_id, "იცი რაც უნდა ქნა"),
        new GeorgianLanguageWordObject(WordIDs.players_id, "მოთამაშეები"),
        new GeorgianLanguageWordObject(WordIDs.playground_id, "სავარჯიშო"),
        new GeorgianLanguageWordObject(WordIDs.play_id, "თამაში"),
        new GeorgianLanguageWordObject(WordIDs.prev_id, "წინა"),
        new GeorgianLanguageWordObject(WordIDs.purchase_id, "იყიდე სრული ვერსია"),
        new GeorgianLanguageWordObject(WordIDs.quality_high, "მაღალი"),
        new GeorgianLanguageWordObject(WordIDs.quality_low, "დაბალი"),
        new GeorgianLanguageWordObject(WordIDs.quality_medium, "საშუალო"),
        new GeorgianLanguageWordObject(WordIDs.quit_id, "გასვლა"),
        new GeorgianLanguageWordObject(WordIDs.race_over_id, "რბოლა დამთავრდა"),
        new GeorgianLanguageWordObject(WordIDs.rear_camber_id, "უკანა დახრა"),
        new GeorgianLanguageWordObject(WordIDs.rear_id, "უკანა"),
        new GeorgianLanguageWordObject(WordIDs.reset_id, "ჩამოყრა"),
        new GeorgianLanguageWordObject(WordIDs.refresh_id, "განახლება"),
        new GeorgianLanguageWordObject(WordIDs.region_id, "რეგიონი"),
        new GeorgianLanguageWordObject(WordIDs.restart_id, "რესტარტი"),
        new GeorgianLanguageWordObject(WordIDs.results_id, "შედეგები"),
        new GeorgianLanguageWordObject(WordIDs.resume_id, "გაგრძელება"),
        new GeorgianLanguageWordObject(WordIDs.reward_id, "ჯილდო"),
        new GeorgianLanguageWordObject(WordIDs.rims_id, "დისკები"),
        new GeorgianLanguageWordObject(WordIDs.rim_color_id, "დისკის ფერი"),
        new GeorgianLanguageWordObject(WordIDs.rooms_list_id, "ოთახების სია"),
        new GeorgianLanguageWordObject(WordIDs.room_name_id, "ოთახის სახელი"),
        new GeorgianLanguageWordObject(WordIDs.rotate_id, "მობრუნება"),
        new GeorgianLanguageWordObject(WordIDs.rustavi_id, "რუსთავი"),
        new GeorgianLanguageWordObject(WordIDs.sartichala_id, "სართიჭალა"),
        new GeorgianLanguageWordObject(WordIDs.scale_id, "მასშტაბი"),
        new GeorgianLanguageWordObject(WordIDs.scale_mode_id, "მასშტაბის რეჟიმი"),
        new GeorgianLanguageWordObject(WordIDs.stretch_mode, "გაწელვის რეჟიმი"),
        new GeorgianLanguageWordObject(WordIDs.stretch_id, "გაწელვა"),
        new GeorgianLanguageWordObject(WordIDs.steer_left_id, "მოხვევა მარცხნივ"),
        new GeorgianLanguageWordObject(WordIDs.steer_right_id, "მოხვევა მარჯვნივ"),
        new GeorgianLanguageWordObject(WordIDs.score_id, "ქულა"),
        new GeorgianLanguageWordObject(WordIDs.select_id, "არჩევა"),
        new GeorgianLanguageWordObject(WordIDs.settings_id, "პარამეტრები"),
        new GeorgianLanguageWordObject(WordIDs.shadows_id, "ჩრდილების ხარისხი"),
        new GeorgianLanguageWordObject(WordIDs.silver_lake_id, "ვერცხლის ტბა"),
        new GeorgianLanguageWordObject(WordIDs.smoke_color_id, "კვამლის ფერი"),
        new GeorgianLanguageWordObject(WordIDs.smoke_opacity, "კვამლის სიხშირე"),
        new GeorgianLanguageWordObject(WordIDs.sound_id, "ხმა"),
        new GeorgianLanguageWordObject(WordIDs.speed_id, "სიჩქარე"),
        new GeorgianLanguageWordObject(WordIDs.start_id, "დაწყება"),
        new GeorgianLanguageWordObject(WordIDs.steering_id, "მოხვევა"),
        new GeorgianLanguageWordObject(WordIDs.steering_angle_id, "მოხვევის კუთხე"),
        new GeorgianLanguageWordObject(WordIDs.steering_range_id, "მოხვევის მანძილი"),
        new GeorgianLanguageWordObject(WordIDs.steering_resistance_id, "მოხვევის წინაღობა"),
        new GeorgianLanguageWordObject(WordIDs.special_thanks_id, "მადლობა"),
        new GeorgianLanguageWordObject(WordIDs.using_clutch_id, "გადაბმულობის პედალი"),
        new GeorgianLanguageWordObject(WordIDs.style_id, "სტილი"),
        new GeorgianLanguageWordObject(WordIDs.suspension_distance_id, "დაკიდების სიმაღლე"),
        new GeorgianLanguageWordObject(WordIDs.suspension_offset_id, "ბორბლების დაშორება"),
        new GeorgianLanguageWordObject(WordIDs.swabia_id, "შვაბია, გერმანია"),
        new GeorgianLanguageWordObject(WordIDs.telavi_id, "თელავი"),
        new GeorgianLanguageWordObject(WordIDs.test_drive_id, "სატესტო რბოლა"),
        new GeorgianLanguageWordObject(WordIDs.throtle_id, "გაზის მიცემა"),
        new GeorgianLanguageWordObject(WordIDs.time_id, "დრო"),
        new GeorgianLanguageWordObject(WordIDs.total_money_id, "მაყუთი"),
        new GeorgianLanguageWordObject(WordIDs.touge_mode_id, "მთის დრიფტი, სახიფათო დრიფტის მოყვარულებისათვის"),
        new GeorgianLanguageWordObject(WordIDs.track_id, "ტრასა"),
        new GeorgianLanguageWordObject(WordIDs.training_id, "ვარჯიში"),
        new GeorgianLanguageWordObject(WordIDs.training_mode_id, "ისწავლე დრიფტი და დატესტე მანქანა"),
        new GeorgianLanguageWordObject(WordIDs.tusheti_id, "თუშეთი"),
        new GeorgianLanguageWordObject(WordIDs.unknowndesert_id, "უცნობი უდაბნო"),
        new GeorgianLanguageWordObject(WordIDs.unlock_id, "გახსნა"),
        new GeorgianLanguageWordObject(WordIDs.ujarma_id, "უჯარმა"),
        new GeorgianLanguageWordObject(WordIDs.ushguli_id, "უშგული, საქართველო"),
        new GeorgianLanguageWordObject(WordIDs.vynilds_id, "ვინილები"),
        new GeorgianLanguageWordObject(WordIDs.yes_id, " კი "),
        new GeorgianLanguageWordObject(WordIDs.weight_id, "წონა"),
        new GeorgianLanguageWordObject(WordIDs.window_color_id, "ფანჯრების ფერი"),
    };

    /// <summary>
    /// Returns the Georgian text for wordId by walking georgianLanguageTranslation from the top.
    /// Each call pays a full scan in the worst case, so the cost grows with the table's length.
    /// </summary>
    public static string getGeorgianLanguageTranslatedWord(WordIDs wordId)
    {
        // This is the default returned when no entry carries wordId. Callers therefore get an
        // empty string rather than null or an exception.
        string translatedWord = "";

        // Iterates the private table directly; there is no index by WordIDs, so lookup is linear
        // in the table's length.
        foreach (GeorgianLanguageWordObject word in georgianLanguageTranslation)
        {
            // Enum values compare by their underlying value, so only an entry constructed with
            // that same WordIDs member matches.
            if(word.WordId == wordId)
            {
                translatedWord = word.WordString;
                // Leaving at the first hit means any later entry with the same id is never read.
                break;
            }
        }

        // The result is either the matched text or the empty default; nothing here falls back to
        // another language.
        return translatedWord;
    }

    /// <summary>
    /// Maps a SupportedLanguages value to its display label from supportedLanguages. For example,
    /// Japanese yields the label paired with it in the list, and Unknown yields the Georgian label.
    /// </summary>
    public static string getCurrentLanguageString(SupportedLanguages languageEnumId)
    {
        // This fallback applies when the enum value has no entry, for instance after an entry is
        // removed from the public list or a value outside the listed members is cast in. In that
        // case the result is English rather than empty, unlike the word lookup above.
        string languageString = "English";

        // Scans the live list, so changes made to supportedLanguages at run time affect the
        // result.
        foreach (LanguageObject language in supportedLanguages)
        {
            // Matches on LanguageEnumId alone; the label text plays no part in the comparison.
            if(language.LanguageEnumId == languageEnumId)
            {
                languageString = language.LanguageEnumStringValue;
                // Stops at the first matching entry, so if the list holds two entries for one enum
                // value, the earlier label is returned.
                break;
            }
        }

        // The result is either the matched label or the English default.
        return languageString;
    }
}

/// <summary>
/// Keeps the display labels as bare strings in the same order as supportedLanguages above, so index
/// i here names the same language as entry i there. The two lists are separate objects, and both
/// must be edited together to stay aligned.
/// </summary>
public class SupportedLanguagesStringClass
{
    /// <summary>
    /// Public and mutable like its counterpart, it holds eleven labels, one for each entry of
    /// supportedLanguages.
    /// </summary>
    public static List<string> supportedLanguages = new List<string>()
    {
        "English", "Dutch","Français","Deutsch","Italiano", "日本語","Polska","Português","Pусский","Español", "ქართული"
    };
}
