// Handlers shared by every admin page. The pages mark their elements with data attributes:
//   data-toggle-url   a button whose action answers with its new CSS classes (Active, IsHot, ...)
//   data-delete-url   a delete button; its row (tr or li) goes when the action agrees
//   data-update-url   an input posted as name, value and pk on change (UpdateName, UpdateWidth, ...)
//   data-sort-url     a select of positions posted as id, num and pid (swap with that position)
//   data-savesort-url an input posted as id and sort on change
//   data-ajax-form    a form posted in the background; its answer is an alert or a URL to go to
//   .is-view          a "mark all as viewed" button (data-url); the answer's html takes its place
// Every post carries the anti-forgery token that the layout renders: the post forms get a copy,
// and the background posts send it with their data.
$(function () {
    var token = $('body > input[name=__RequestVerificationToken]');
    $('form').filter(function () { return /post/i.test($(this).attr('method')); })
        .not(':has(input[name=__RequestVerificationToken])').append(token.clone());
    $.ajaxPrefilter(function (options) {
        if (/post/i.test(options.type) && !(options.data instanceof FormData) && !/__RequestVerificationToken=/.test(options.data || '')) {
            options.data = (options.data ? options.data + '&' : '') + $.param(token);
        }
    });

    function say(answer) {
        if (answer && answer.alert) {
            alert($('<div>').html(answer.alert).text());
        }
    }

    $(document).on('click', '[data-toggle-url]', function (e) {
        e.preventDefault();
        var button = $(this);
        $.post(button.data('toggle-url'), function (answer) {
            var classes = typeof answer === 'string' ? answer : answer.html;
            button.attr('class', classes);
            if (answer.alert) {
                button.closest('tr').find('.date-join-field').replaceWith(answer.alert);
            }
        });
    });

    $(document).on('click', '[data-delete-url]', function (e) {
        e.preventDefault();
        var button = $(this);
        if (!confirm('Bạn có chắc muốn xóa?')) {
            return;
        }
        $.post(button.data('delete-url'), function (answer) {
            if (answer === false || answer.result === false) {
                say(answer.alert ? answer : { alert: 'Không xóa được' });
                return;
            }
            button.closest('tr, li').remove();
        });
    });

    $(document).on('change', '[data-update-url]', function () {
        var input = $(this);
        $.post(input.data('update-url'), { name: input.data('name') || input.attr('name'), value: input.val(), pk: input.data('pk') }, say);
    });

    $(document).on('change', '[data-sort-url]', function () {
        var select = $(this);
        $.post(select.data('sort-url'), { id: select.data('id'), num: select.val(), pid: select.data('pid') }, function () {
            location.reload();
        });
    });

    $(document).on('change', '[data-savesort-url]', function () {
        var input = $(this);
        $.post(input.data('savesort-url'), { id: input.data('id'), sort: input.val() });
    });

    $(document).on('submit', 'form[data-ajax-form]', function (e) {
        e.preventDefault();
        var form = $(this);
        $.post(form.attr('action'), form.serialize(), function (answer) {
            if (typeof answer === 'string') {
                location.href = answer;
                return;
            }
            say(answer);
            if (answer.result && form.data('ajax-form')) {
                location.href = form.data('ajax-form');
            }
        });
    });

    $(document).on('click', '.is-view', function () {
        var button = $(this);
        $.post(button.data('url'), { isView: true }, function (answer) {
            button.replaceWith(answer.html);
        });
    });

    // The new-item counts of the domain, website and theme menus are recorded as seen.
    $('.nav-menu .badge[data-url]').each(function () {
        var badge = $(this);
        badge.siblings('a').on('click', function () {
            $.post(badge.data('url'));
        });
    });
});
